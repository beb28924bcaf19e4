/*
 * Pairs a reflected PropertyInfo with a large set of plain, settable flags and strings that
 * describe how one property is shown, bound and stored. Only ToString has behavior. Every other
 * member is an auto-property with no checks, so keeping flags such as IsPrimaryKey, IsRequired and
 * Show consistent is left to whoever fills the object.
 */
using System.Reflection;
using System.Windows;







namespace GarlaNix



{
    public class PropertyAndAttributeInfo

    {






        /// <summary>
        /// Each flag adds its tag or an empty string, and the separating spaces are always added. A
        /// required, shown, non-key property named Age gives " Req Show Age". A null PropertyInfo
        /// leaves the name empty instead of throwing.
        /// </summary>
        public override string ToString()
        {
            string prefix = this.IsPrimaryKey ? "Key" : "";
            prefix += " " + (this.IsRequired ? "Req" : "");
            prefix += " " + (this.Show ? "Show" : "");
            return prefix + " " + PropertyInfo?.Name;
        }



        public PropertyInfo PropertyInfo { set; get; }
        public int OrdinalNo { set; get; }



        public bool IsRequired { set; get; }

        public bool IsPrimaryKey { set; get; }
        public bool IsSecretForUser { set; get; }
        public bool HaveRightToSee { set; get; }
        public bool IsUnique { set; get; }
        public bool IsSecret { set; get; }


        public bool IsValidated { set; get; }

        public bool Show { set; get; }
        public string Translation { set; get; }
        public string TranslationTag { set; get; }
        public string ComboSelectedPath { set; get; }
        public string ComboDisplayMemberPath { set; get; }
        public string ComboItemsSource { set; get; }
        public string MultiSelectedPath { set; get; }
        public string MultiDisplayMemberPath { set; get; }
        public string MultiItemsSource { set; get; }
        public string IconString { set; get; }
        public string Imagetring { set; get; }
        public bool IsIcon { set; get; }
        public bool IsImage { set; get; }
        public bool AutoChangeColor { set; get; }
        public int HeightPixels { set; get; }



        public bool UseAPPLanguages { set; get; }
        public string NameInSql { set; get; }
        public bool ShowButNotSave { set; get; }
        
        public bool ComboCannotBeAdded { set; get; }


        public bool UseIconColumnForEachLanguage { set; get; }

        public bool UseIconTextColumnForEachLanguage { set; get; }

        public bool GetParentPrimaryKeyAsValue { set; get; }
        public bool DisplayAsGrid { set; get; }
        public bool DisplayGridAsCRUD { set; get; }
        public string DisplayAsGridColumns { set; get; }
        public bool IsEnabled { set; get; }

        /// <summary>
        /// Typed as the WPF Visibility enum rather than a bool, so it can carry Visible, Hidden or
        /// Collapsed and can be bound straight to an element's Visibility.
        /// </summary>
        public Visibility SearchIsVisible { set; get; }
        public DocumentNature AttachmentParentType { set; get; }
        public string AttachmentRelatedID { set; get; }
        public string SampleValue { set; get; }

        public int IDSampleValue { set; get; }
    };
}
