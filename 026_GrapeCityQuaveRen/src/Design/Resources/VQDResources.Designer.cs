namespace GrapeCity.QuaveRen.Design.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан программой StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или заново постройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class VQDResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal VQDResources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.VQDResources", typeof(VQDResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введенное вами имя используется.  Выберите другое имя..
        /// </summary>
        internal static string AliasIsBusy {
            get {
                return ResourceManager.GetString("AliasIsBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введенное вами имя недопустимо.  Выберите другое имя..
        /// </summary>
        internal static string AliasIsInvalid {
            get {
                return ResourceManager.GetString("AliasIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В источнике данных нет объектов, которые можно вывести. Убедитесь, что ваш источник данных возвращает множество объектов..
        /// </summary>
        internal static string DataSchemaIsEmptyError {
            get {
                return ResourceManager.GetString("DataSchemaIsEmptyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование полей соединения:.
        /// </summary>
        internal static string EditJoinFields {
            get {
                return ResourceManager.GetString("EditJoinFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка.  Проверьте ваш запрос..
        /// </summary>
        internal static string ErrorPane_ErrorOccurred {
            get {
                return ResourceManager.GetString("ErrorPane_ErrorOccurred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос не может быть построен. Убедитесь, что вы указали выражения во всех полях..
        /// </summary>
        internal static string ExpressionIsEmpty {
            get {
                return ResourceManager.GetString("ExpressionIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Столбцы.
        /// </summary>
        internal static string HeaderColumns {
            get {
                return ResourceManager.GetString("HeaderColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Представление запроса.
        /// </summary>
        internal static string HeaderQueryTools {
            get {
                return ResourceManager.GetString("HeaderQueryTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблицы запроса.
        /// </summary>
        internal static string HeaderTables {
            get {
                return ResourceManager.GetString("HeaderTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить связь.
        /// </summary>
        internal static string JoinEdit_AddRelation {
            get {
                return ResourceManager.GetString("JoinEdit_AddRelation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        internal static string JoinEdit_Cancel {
            get {
                return ResourceManager.GetString("JoinEdit_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле.
        /// </summary>
        internal static string JoinEdit_Field {
            get {
                return ResourceManager.GetString("JoinEdit_Field", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включить все строки из:.
        /// </summary>
        internal static string JoinEdit_HelpAfterTableName {
            get {
                return ResourceManager.GetString("JoinEdit_HelpAfterTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблицы соединены.
        /// </summary>
        internal static string JoinEdit_HelpBeforeTableName {
            get {
                return ResourceManager.GetString("JoinEdit_HelpBeforeTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип соединения:.
        /// </summary>
        internal static string JoinEdit_JoinType {
            get {
                return ResourceManager.GetString("JoinEdit_JoinType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включить только строки, в которых поля соединения из обеих таблиц совпадают.
        /// </summary>
        internal static string JoinEdit_JoinType_Inner {
            get {
                return ResourceManager.GetString("JoinEdit_JoinType_Inner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включить ВСЕ строки из базовой таблицы и только те строки из объединенной таблицы, в которых поля соединения равны.
        /// </summary>
        internal static string JoinEdit_JoinType_OuterLeft {
            get {
                return ResourceManager.GetString("JoinEdit_JoinType_OuterLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включить ВСЕ строки из объединенной таблицы и только те строки из базовой таблицы, в которых поля соединения равны.
        /// </summary>
        internal static string JoinEdit_JoinType_OuterRight {
            get {
                return ResourceManager.GetString("JoinEdit_JoinType_OuterRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        internal static string JoinEdit_OK {
            get {
                return ResourceManager.GetString("JoinEdit_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблица.
        /// </summary>
        internal static string JoinEdit_RelatedTable {
            get {
                return ResourceManager.GetString("JoinEdit_RelatedTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле таблиц связей.
        /// </summary>
        internal static string JoinEdit_RelatedTablesField {
            get {
                return ResourceManager.GetString("JoinEdit_RelatedTablesField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Существующие связи.
        /// </summary>
        internal static string JoinEdit_Relations {
            get {
                return ResourceManager.GetString("JoinEdit_Relations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет здесь.
        /// </summary>
        internal static string JoinEdit_Title {
            get {
                return ResourceManager.GetString("JoinEdit_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или:.
        /// </summary>
        internal static string LabelOrFilter {
            get {
                return ResourceManager.GetString("LabelOrFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Среди условий:.
        /// </summary>
        internal static string LabelWhereFilter {
            get {
                return ResourceManager.GetString("LabelWhereFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        internal static string Parameters_Cancel {
            get {
                return ResourceManager.GetString("Parameters_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        internal static string Parameters_Name {
            get {
                return ResourceManager.GetString("Parameters_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        internal static string Parameters_OK {
            get {
                return ResourceManager.GetString("Parameters_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры запроса.
        /// </summary>
        internal static string Parameters_Title {
            get {
                return ResourceManager.GetString("Parameters_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение.
        /// </summary>
        internal static string Parameters_Value {
            get {
                return ResourceManager.GetString("Parameters_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предварительный просмотр.
        /// </summary>
        internal static string Preview_Title {
            get {
                return ResourceManager.GetString("Preview_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на двоичный {0} байт.
        /// </summary>
        internal static string PreviewBinary {
            get {
                return ResourceManager.GetString("PreviewBinary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на пусто.
        /// </summary>
        internal static string PreviewEmpty {
            get {
                return ResourceManager.GetString("PreviewEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на пусто.
        /// </summary>
        internal static string PreviewNull {
            get {
                return ResourceManager.GetString("PreviewNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Псевдоним.
        /// </summary>
        internal static string QueryColumn_Alias {
            get {
                return ResourceManager.GetString("QueryColumn_Alias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить столбец.
        /// </summary>
        internal static string QueryColumn_Delete {
            get {
                return ResourceManager.GetString("QueryColumn_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблица.
        /// </summary>
        internal static string QueryColumn_Table {
            get {
                return ResourceManager.GetString("QueryColumn_Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В запросе есть столбцы с одинаковыми именами. Измените имена столбцов так, чтобы они были уникальными..
        /// </summary>
        internal static string QueryDublicateNames {
            get {
                return ResourceManager.GetString("QueryDublicateNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Итог.
        /// </summary>
        internal static string QueryField_Aggregate {
            get {
                return ResourceManager.GetString("QueryField_Aggregate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Псевдоним.
        /// </summary>
        internal static string QueryField_Alias {
            get {
                return ResourceManager.GetString("QueryField_Alias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить столбец.
        /// </summary>
        internal static string QueryField_Delete {
            get {
                return ResourceManager.GetString("QueryField_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Без повторов.
        /// </summary>
        internal static string QueryField_Distinct {
            get {
                return ResourceManager.GetString("QueryField_Distinct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выражение.
        /// </summary>
        internal static string QueryField_Expression {
            get {
                return ResourceManager.GetString("QueryField_Expression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтр.
        /// </summary>
        internal static string QueryField_Filter {
            get {
                return ResourceManager.GetString("QueryField_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на (Дополнительно) SQL-выражение для определения критериев поиска.
        ///Например:
        ///-------
        ///&gt;100
        ///&lt;&gt;100
        ///ALL (1, 2, 3).
        /// </summary>
        internal static string QueryField_FilterTooltip {
            get {
                return ResourceManager.GetString("QueryField_FilterTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод.
        /// </summary>
        internal static string QueryField_Output {
            get {
                return ResourceManager.GetString("QueryField_Output", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порядок сортировки.
        /// </summary>
        internal static string QueryField_Sort {
            get {
                return ResourceManager.GetString("QueryField_Sort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По возрастанию.
        /// </summary>
        internal static string QueryField_SortAsc {
            get {
                return ResourceManager.GetString("QueryField_SortAsc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По убыванию.
        /// </summary>
        internal static string QueryField_SortDesc {
            get {
                return ResourceManager.GetString("QueryField_SortDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порядок сортировки.
        /// </summary>
        internal static string QueryField_SortOrder {
            get {
                return ResourceManager.GetString("QueryField_SortOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        internal static string QueryField_SortUnsorted {
            get {
                return ResourceManager.GetString("QueryField_SortUnsorted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблица.
        /// </summary>
        internal static string QueryField_Table {
            get {
                return ResourceManager.GetString("QueryField_Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конструктор.
        /// </summary>
        internal static string QueryView_DesignTab {
            get {
                return ResourceManager.GetString("QueryView_DesignTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQL.
        /// </summary>
        internal static string QueryView_SQLTab {
            get {
                return ResourceManager.GetString("QueryView_SQLTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление отношений.
        /// </summary>
        internal static string RelationDel_Caption {
            get {
                return ResourceManager.GetString("RelationDel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы уверены, что вы хотите удалить связь между таблицами &apos;{0}&apos; и &apos;{1}&apos;?.
        /// </summary>
        internal static string RelationDel_Message {
            get {
                return ResourceManager.GetString("RelationDel_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        internal static string RelationDel_No {
            get {
                return ResourceManager.GetString("RelationDel_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        internal static string RelationDel_Yes {
            get {
                return ResourceManager.GetString("RelationDel_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SQL-выражение для определения критериев поиска.
        ///Например:
        ///----------------
        ///(SELECT 100) &gt; 100.
        /// </summary>
        internal static string SchemaHint {
            get {
                return ResourceManager.GetString("SchemaHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Представление базы данных.
        /// </summary>
        internal static string SchemaView_DatabaseView {
            get {
                return ResourceManager.GetString("SchemaView_DatabaseView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показывать подсказки.
        /// </summary>
        internal static string ShowHints {
            get {
                return ResourceManager.GetString("ShowHints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сдвиг панелей.
        /// </summary>
        internal static string TogglePanels {
            get {
                return ResourceManager.GetString("TogglePanels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистка запроса.
        /// </summary>
        internal static string Toolbar_ClearQuery {
            get {
                return ResourceManager.GetString("Toolbar_ClearQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить содержимое этого запроса.
        /// </summary>
        internal static string Toolbar_ClearTooltip {
            get {
                return ResourceManager.GetString("Toolbar_ClearTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнить запрос.
        /// </summary>
        internal static string Toolbar_Execute {
            get {
                return ResourceManager.GetString("Toolbar_Execute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить запрос.
        /// </summary>
        internal static string Toolbar_SaveQuery {
            get {
                return ResourceManager.GetString("Toolbar_SaveQuery", resourceCulture);
            }
        }
    }
}
