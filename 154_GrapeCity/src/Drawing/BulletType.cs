/*
 * Bullet kinds stored in one byte; None is the zero default.
 */
namespace GrapeCity.Drawing{
    enum BulletType : byte
    {
        None,
        NumberedBullet,
        CharacterBullet,
        PictureBullet
    }
}
