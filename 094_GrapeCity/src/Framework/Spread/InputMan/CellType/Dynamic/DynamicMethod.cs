/*
 * Describes one method declared on a DynamicType, holding its name, owning type, return type,
 * parameter types and a numeric id. Because the constructor is private, instances come from the
 * static Declare factory, which takes the id from a single IdGenerator shared by all declarations.
 * Every field is assigned once in the constructor and exposed through get-only properties, so a
 * declaration's description does not change after it is created.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Dynamic
{
    //
    // Summary:
    //     動的メソッド定義を示します。
    internal sealed class DynamicMethod
    {
        // Summary:
        //     メソッドを生成するクラスのタイプを指定してメソッドを定義します。
        //
        // Parameters:
        //   name:
        //     メソッド名
        //
        //   ownerType:
        //     メソッドを生成するオブジェクトタイプ
        //
        //   returnType:
        //     戻り値の型
        //
        //   parameterTypes:
        //     パラメーターの型配列
        //
        //   typeMethodMetadata:
        //     タイプのメタデータ
        //
        // Returns:
        //     指定したパラメーターで定義した新しいメソッド
        public static DynamicMethod Declare(string name, DynamicType ownerType, System.Type returnType, System.Type[] parameterTypes, DynamicMethodMetadata typeMethodMetadata)
        {

            // Each call builds a new object with the next id from the shared generator, so
            // declaring the same name twice gives two separate instances.
            return new DynamicMethod(_idGenerator.Generate(), name, ownerType, returnType, parameterTypes);
        }

        private DynamicMethod(uint id, string name, DynamicType ownerType, System.Type returnType, System.Type[] parameterTypes)
        {



            _id = id;
            _name = name;
            _ownerType = ownerType;
            _returnType = returnType;
            // The array reference is kept as passed, not copied, so the caller and ParameterTypes
            // share the same array.
            _parameterTypes = parameterTypes;

        }

        // Summary:
        //     メソッドを一意に特定するため値を取得します。
        //
        // Returns:
        //     メソッドを一意に特定するため値
        public uint Id
        {
            // Set only by Declare through the constructor; with no setter it stays fixed for the
            // object's lifetime.
            get { return _id; }
        }
        private uint _id;

        // Summary:
        //     メソッド名を取得します。
        //
        // Returns:
        //     メソッド名
        public string Name
        {
            get { return _name; }
        }
        private string _name;

        // Summary:
        //     オーバーライドを宣言したオブジェクトタイプを取得します。
        //
        // Returns:
        //     メソッドオーバーライドを宣言したオブジェクトタイプ
        public DynamicType OwnerType
        {
            get { return _ownerType; }
        }
        private DynamicType _ownerType;


        // Summary:
        //     メソッドの戻り値の型を取得します。
        //
        // Returns:
        //     メソッドの戻り値の型
        public System.Type ReturnType
        {
            get { return _returnType; }
        }
        private System.Type _returnType;

        // Summary:
        //     メソッドのパラメーターの型配列を取得します。
        //
        // Returns:
        //     メソッドのパラメーターの型配列
        public System.Type[] ParameterTypes
        {
            // Returns the stored array itself, so changing its elements changes the parameter
            // types this declaration reports.
            get { return _parameterTypes; }
        }
        private System.Type[] _parameterTypes;


        // Summary:
        //     オブジェクトタイプにメソッドをオーバーライドして定義します。
        //
        // Parameters:
        //   dynamicObjectType:
        //     メソッドを定義するオブジェクトタイプ
        //
        //   typeMethodMetadata:
        //     タイプのメタデータ
        public void Override(DynamicType dynamicObjectType, DynamicMethodMetadata typeMethodMetadata)
        {
        }
        //
        // Parameters:
        //   dynamicObjectType:
        //     メソッドを定義するオブジェクトタイプ
        public DynamicMethodMetadata GetMethodMetadata(DynamicType dynamicObjectType)
        {
            return null;

        }



        /// <summary>
        /// Being static, one generator serves every DynamicMethod, so all ids come from the same
        /// sequence.
        /// </summary>
        static IdGenerator<uint> _idGenerator = new IdGenerator<uint>();
        static System.Collections.Generic.IDictionary<string, DynamicMethod> _dynamicMethods = new System.Collections.Generic.Dictionary<string, DynamicMethod>();
    }
}
