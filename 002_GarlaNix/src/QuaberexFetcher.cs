/*
 * Turns the public properties of an object, or of a Type passed directly, into
 * PropertyAndAttributeInfo descriptors that drive rendering and SQL mapping. For each property it
 * reads a fixed set of custom attributes and falls back to a default for each setting whose
 * attribute is missing. Properties whose SQL column name ends up null are dropped. The result is
 * sorted by ordinal number, and isAdmin affects only the HaveRightToSee flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace GarlaNix
{
    public class QuaberexFetcher
    {
        /// <summary>
        /// Properties carrying DisplayAs resolve their label through Application.Current, so a WPF
        /// Application must exist when this runs.
        /// </summary>
        public static List<PropertyAndAttributeInfo> Fill_PropertiesAndAttributes(object _current_item, bool isAdmin)
        {
            // A null input yields null rather than an empty list, so callers must check before
            // iterating.
            if (_current_item == null) return null;
            PropertyInfo[] container = new PropertyInfo[] { };
            // Passing a Type lets a caller describe a class without an instance; otherwise the
            // runtime type of the object is used, not its declared type.
            if (_current_item is Type)
                container = (_current_item as Type).GetProperties();
            else
                container = _current_item.GetType().GetProperties();

            List<PropertyAndAttributeInfo> properties = new List<PropertyAndAttributeInfo>();

            foreach (var item in container)
            {
                // Only attributes declared directly on the property are read (inherit false), and
                // below only the first element of each array is used.
                var DisplayAs = (DisplayAsAttribute[])item.GetCustomAttributes(typeof(DisplayAsAttribute), false);
                var ComboAs = (ComboAsAttribute[])item.GetCustomAttributes(typeof(ComboAsAttribute), false);
                var MultiSelectAs = (MultiChoiceAsAttribute[])item.GetCustomAttributes(typeof(MultiChoiceAsAttribute), false);
                var IgnoreRender = (IgnoreRenderAttribute[])item.GetCustomAttributes(typeof(IgnoreRenderAttribute), false);
                var OrdinalNo = (OrdinalNoAttribute[])item.GetCustomAttributes(typeof(OrdinalNoAttribute), false);
                var IsPrimaryKey = (IsPrimaryKeyAttribute[])item.GetCustomAttributes(typeof(IsPrimaryKeyAttribute), false);
                var IconAndImage = (IconAndImageAttribute[])item.GetCustomAttributes(typeof(IconAndImageAttribute), false);
                var ColumnTranslation = (XMLLangListType[])item.GetCustomAttributes(typeof(XMLLangListType), false);
                var NameInSql = (NameInSqlTableAttribute[])item.GetCustomAttributes(typeof(NameInSqlTableAttribute), false);
                var ShowButNotSave = (ShowButNotSaveAttribute[])item.GetCustomAttributes(typeof(ShowButNotSaveAttribute), false);
                var UseAsGrid = (DisplayAsGridAttribute[])item.GetCustomAttributes(typeof(DisplayAsGridAttribute), false);
                var IsUnique = (IsUniqueAttribute[])item.GetCustomAttributes(typeof(IsUniqueAttribute), false);
                // IsSecretAttribute is read twice: this single lookup only records whether it is
                // present, while the array form below checks its SecretType.
                var IsSecret = (IsSecretAttribute)item.GetCustomAttribute(typeof(IsSecretAttribute), false);
                var IsSecretForUser = (IsSecretAttribute[])item.GetCustomAttributes(typeof(IsSecretAttribute), false);
                var AttachmentAttribute = (FileAttachedAttribute[])item.GetCustomAttributes(typeof(FileAttachedAttribute), false);
                var SampleButton = (SamlpeButtonAttribute[])item.GetCustomAttributes(typeof(SamlpeButtonAttribute), false);
                var OnlyAdmin = (OnlyAdminAttribute[])item.GetCustomAttributes(typeof(OnlyAdminAttribute), false);

                //DisplayAs ****************************************************
                string Translation = DisplayAs.Length > 0 ? (Application.Current.TryFindResource(DisplayAs[0].Translation ?? "") as string) : "✪ " + item.Name;
                // TranslationTag keeps the raw resource key, while Translation above holds the
                // looked-up text, which is null when no string resource has that key. Without
                // DisplayAs the tag is empty and the label is the property name prefixed with a
                // star, e.g. "✪ Price".
                string TranslationTag = DisplayAs.Length > 0 ? DisplayAs[0].Translation : "";

                // A missing attribute counts as enabled here.
                bool IsEnabled = ComboAs.Length > 0 ? ComboAs[0].IsEnabled : true;

                bool Enabled = DisplayAs.Length > 0 ? DisplayAs[0].Enabled : true;
                // The combo search box stays collapsed unless a ComboAs attribute explicitly turns
                // it on.
                Visibility searchIsVisible = ComboAs.Length > 0 ? (ComboAs[0].SearchIsVisible ? Visibility.Visible : Visibility.Collapsed) : Visibility.Collapsed;


                // The control is enabled only if both attributes allow it. For example,
                // ComboAs.IsEnabled true with DisplayAs.Enabled false gives false.
                IsEnabled &= Enabled;

                //IgnoreRender ****************************************************
                bool Show = IgnoreRender.Length > 0 ? !IgnoreRender[0].IgnoreThis : true;

                //IsPrimaryKey ****************************************************
                bool isPrimaryKey = IsPrimaryKey.Length > 0 ? IsPrimaryKey[0].IsPrimaryKey : false;

                //IsUnique ****************************************************
                bool isUnique = IsUnique.Length > 0 ? IsUnique[0].IsUnique : false;

                //ShowAsSecret ****************************************************
                bool isSecret = IsSecret != null;

                //IsSecret ****************************************************
                bool isSecretForUser = IsSecretForUser.Length > 0 ? ((IsSecretForUser[0].SecretType ?? "") == "forUser") : false;

                //IsOnlyAdmin ****************************************************
                var haveRightToSee = (OnlyAdmin.Length > 0 && isAdmin == false) ? false : ((OnlyAdmin.Length > 0 && isAdmin == true) ? true : true);


                // Without FileAttached, the parent type falls back to the enum value 0 and the
                // related ID property name is null.
                DocumentNature attachmentParentType = AttachmentAttribute.Length > 0 ? AttachmentAttribute[0].ParentType : 0;
                string attachmentRelatedID = AttachmentAttribute.Length > 0 ? AttachmentAttribute[0].RelatedIDProperty : null;

                //SampleButton
                string sampleValue = SampleButton.Length > 0 ? SampleButton[0].SampleValue : null;
                // -1 marks "no sample button", because 0 could be a real string id.
                int id_sampleValue = SampleButton.Length > 0 ? SampleButton[0].Sample_string_id : -1;

                //IconAndImage ****************************************************
                bool isIcon = IconAndImage.Length > 0 ? IconAndImage[0].IsIcon : false;
                bool isImage = IconAndImage.Length > 0 ? IconAndImage[0].IsImage : false;
                bool UseCorporateColorAutomatically = IconAndImage.Length > 0 ? IconAndImage[0].UseCorporateColorAutomatically : false;
                // When no IconAndImage attribute is present, image height defaults to 100 pixels.
                int HeightPixels = IconAndImage.Length > 0 ? IconAndImage[0].HeightPixels : 100;

                //ColumnTranslation ****************************************************
                bool UseAPPLanguages = ColumnTranslation.Length > 0 ? ColumnTranslation[0].UseAPPLanguages : false;
                bool UseIconColumnForEachLanguage = ColumnTranslation.Length > 0 ? ColumnTranslation[0].UseIconColumnForEachLanguage : false;
                // Unlike the other language flags, the per-language icon text column defaults to
                // true when no XMLLangListType attribute exists.
                bool UseIconColumnTextForEachLanguage = ColumnTranslation.Length > 0 ? ColumnTranslation[0].UseIconColumnTextForEachLanguage : true;

                //ShowButNotSave ****************************************************
                bool ReadOnly = ShowButNotSave.Length > 0 ? ShowButNotSave[0].ShowButNotSave : false;

                //UseAsGrid ****************************************************
                bool DisplayAsGrid = UseAsGrid.Length > 0 ? UseAsGrid[0].DisplayAsGrid : false;
                // CRUD and the column list only matter together with DisplayAsGrid, and all three
                // default to off or empty.
                bool DisplayGridAsCRUD = UseAsGrid.Length > 0 ? UseAsGrid[0].CrudEnabled : false;
                string DisplayAsGridColumns = UseAsGrid.Length > 0 ? UseAsGrid[0].GridColumns : "";

                //DisplayAs ****************************************************
                string IconString = DisplayAs.Length > 0 ? DisplayAs[0].Icon : "";

                //ComboAs ****************************************************
                string ComboSelectedPath = ComboAs.Length > 0 ? ComboAs[0].SelectedPath : "";
                // Combo settings default to empty strings rather than null when ComboAs is absent.
                string ComboDisplayMemberPath = ComboAs.Length > 0 ? ComboAs[0].DisplayMemberPath : "";
                string ComboItemsSource = ComboAs.Length > 0 ? ComboAs[0].ItemsSource : "";
                bool ComboCannotBeAdded = ComboAs.Length > 0 ? ComboAs[0].ItemsSourceCannotBeAdded : false;

                //MultiSelectAs ****************************************************
                string MultiItemsSource = MultiSelectAs.Length > 0 ? MultiSelectAs[0].ItemsSource : "";
                // Multi-select paths default to empty strings when MultiChoiceAs is absent.
                string MultiSelectedPath = MultiSelectAs.Length > 0 ? MultiSelectAs[0].SelectedPath : "";
                string MultiDisplayMemberPath = MultiSelectAs.Length > 0 ? MultiSelectAs[0].DisplayMemberPath : "";
                // A multi-select attribute overrides the tag and icon taken from DisplayAs, but
                // the already resolved Translation text is left unchanged.
                if (MultiSelectAs.Length > 0)
                {
                    TranslationTag = MultiSelectAs[0].LabelRecource;
                    IconString = MultiSelectAs.Length > 0 ? MultiSelectAs[0].Icon_source : "";
                }

                //NameInSqlTableAttribute ****************************************************

                string NameInSqlColumn = NameInSql.Length > 0 ? NameInSql[0].ColumnInSql : item.Name;

                //OrdinalNoAttribute ****************************************************
                short OrdinalNoInt = OrdinalNo.Length > 0 ? OrdinalNo[0].OrdinalNo : (short)999;


                // NameInSqlColumn defaults to the property name, so a property is excluded only
                // when NameInSqlTable is present with a null ColumnInSql. Such a property is
                // skipped entirely, including for display.
                if (NameInSqlColumn != null)
                {
                    // Each surviving property becomes one descriptor; a null icon string is
                    // normalised to empty here.
                    properties.Add(new PropertyAndAttributeInfo()
                    {
                        IsPrimaryKey = isPrimaryKey,
                        Translation = Translation,
                        TranslationTag = TranslationTag,
                        OrdinalNo = OrdinalNoInt,
                        PropertyInfo = item,
                        //DisplayAsCombo
                        ComboSelectedPath = ComboSelectedPath,
                        ComboDisplayMemberPath = ComboDisplayMemberPath,
                        ComboItemsSource = ComboItemsSource,
                        ComboCannotBeAdded = ComboCannotBeAdded,
                        Show = Show,
                        IconString = IconString ?? "",
                        IsIcon = isIcon,
                        IsImage = isImage,
                        HeightPixels = HeightPixels,
                        AutoChangeColor = UseCorporateColorAutomatically,
                        UseAPPLanguages = UseAPPLanguages,
                        NameInSql = NameInSqlColumn,
                        ShowButNotSave = ReadOnly,
                        UseIconColumnForEachLanguage = UseIconColumnForEachLanguage,
                        UseIconTextColumnForEachLanguage = UseIconColumnTextForEachLanguage,
                        DisplayAsGrid = DisplayAsGrid,
                        DisplayGridAsCRUD = DisplayGridAsCRUD,
                        DisplayAsGridColumns = DisplayAsGridColumns,
                        IsUnique = isUnique,
                        IsSecret = isSecret,
                        IsSecretForUser = isSecretForUser,
                        HaveRightToSee = haveRightToSee,
                        IsEnabled = IsEnabled,
                        SearchIsVisible = searchIsVisible,
                        AttachmentRelatedID = attachmentRelatedID,
                        AttachmentParentType = attachmentParentType,
                        SampleValue = sampleValue,
                        IDSampleValue = id_sampleValue,
                        MultiDisplayMemberPath = MultiDisplayMemberPath,
                        MultiItemsSource = MultiItemsSource,
                        MultiSelectedPath = MultiSelectedPath
                    }); ;
                }


            }

            // OrderBy is stable, so properties sharing an ordinal keep reflection order, and those
            // without OrdinalNo (999) follow any with smaller numbers.
            return properties.OrderBy(o => o.OrdinalNo).ToList();
        }
    }
}
