// Stand-in for DevExpress.XtraEditors.Registrator (DevExpress WinForms editors): the registry of
// custom editors. An editor whose EditorTypeName is registered gets its properties, view info and
// painter from the types registered under that name.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.Registrator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
        public string RegisterMethodName { get; }
    }

    public class EditorClassInfo
    {
        /// <summary>
        /// This stub drops designTimeVisible and image; DevExpress's EditorClassInfo keeps them as
        /// DesignTimeVisible and Image.
        /// </summary>
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
        {
            Name = name;
            EditorType = editorType;
            PropertiesType = propertiesType;
            ViewInfoType = viewInfoType;
            Painter = painter;
        }

        public string Name { get; }
        public Type EditorType { get; }
        public Type PropertiesType { get; }
        public Type ViewInfoType { get; }
        public BaseEditPainter Painter { get; }
    }

    public class EditorClassInfoCollection : KeyedCollection<string, EditorClassInfo>
    {
        protected override string GetKeyForItem(EditorClassInfo item) => item.Name;
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();
        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();

        internal EditorClassInfo Find(string name) => Editors.Contains(name) ? Editors[name] : null;
    }
}
