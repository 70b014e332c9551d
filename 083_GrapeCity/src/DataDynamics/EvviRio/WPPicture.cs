/*
 * WPPicture declares no members; CharFormat refers to one through its pict field.
 */
namespace DataDynamics.EvviRio
{
   internal class WPPicture
   {
   }
}
