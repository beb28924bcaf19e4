/*
 * Declares metadata attributes that mark classes and their properties with display, storage and
 * validation settings. These include labels and icons, SQL table and column names, combo, grid,
 * image and number formats, and flags such as primary key, unique, required or admin-only. Most
 * types only copy constructor arguments into private fields and expose them through public virtual
 * read-write properties, so any property can also be set as a named argument where the attribute
 * is applied. Fields that no constructor sets keep the CLR default (null, false or 0) unless an
 * initializer gives another value. FailedValidationAttribute is the one type that raises
 * PropertyChanged when its value changes, and SampleInjection is a plain class rather than an
 * attribute.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GarlaNix
{
    /// <summary>
    /// Holds class-level settings: a translation key, a SQL table, an icon and a view-model table.
    /// It has no AttributeUsage, so C# defaults apply: it can go on any target, only once per
    /// target, and derived classes inherit it.
    /// </summary>
    public class DisplayClassAsAttribute : Attribute
    {
        private string translation;
        private string sqlTable;
        private string icon;
        private string vmTable;
        /// <summary>
        /// This stays false unless one of the two constructors that take a bool sets it.
        /// </summary>
        private bool canBeEasilyDeleted;
        /// <summary>
        /// Only the constructor with the string sixth parameter sets this, so it is null for all
        /// other constructors.
        /// </summary>
        private string extraFilterForReload;
        private int classID;
        /// <summary>
        /// With this constructor CanBeEasilyDeleted is false, ExtraFilterForReload is null and
        /// ClassID is 0.
        /// </summary>
        public DisplayClassAsAttribute(string translation, string sqlTable, string icon, string vmTable)
        {
            this.translation = translation;
            this.sqlTable = sqlTable;
            this.icon = icon;
            this.vmTable = vmTable;
        }

        /// <summary>
        /// Overload resolution picks this constructor when the fifth argument is an int. For
        /// example, ("a", "b", "c", "d", 5) lands here and sets ClassID 5, with CanBeEasilyDeleted
        /// left false.
        /// </summary>
        public DisplayClassAsAttribute(string translation, string sqlTable, string icon, string vmTable, int classID)
        {
            this.translation = translation;
            this.sqlTable = sqlTable;
            this.icon = icon;
            this.vmTable = vmTable;
            this.classID = classID;
        }

        /// <summary>
        /// classID defaults to -1 here, while the four-argument constructor and the one with
        /// extraFilterForReload leave it 0. A class marked through either of those reports
        /// ClassID 0, not -1.
        /// </summary>
        public DisplayClassAsAttribute(string translation, string sqlTable, string icon, string vmTable, bool canBeEasilyDeleted, int classID = -1)
        {
            this.translation = translation;
            this.sqlTable = sqlTable;
            this.icon = icon;
            this.vmTable = vmTable;
            this.canBeEasilyDeleted = canBeEasilyDeleted;
            this.classID = classID;
        }

        /// <summary>
        /// A string sixth argument picks this constructor over the one whose optional int parameter
        /// has a default. ("a", "b", "c", "d", true, "x") lands here with ClassID 0, while ("a",
        /// "b", "c", "d", true) goes to the other one and gets -1.
        /// </summary>
        public DisplayClassAsAttribute(string translation, string sqlTable, string icon, string vmTable, bool canBeEasilyDeleted, string extraFilterForReload)
        {
            this.translation = translation;
            this.sqlTable = sqlTable;
            this.icon = icon;
            this.vmTable = vmTable;
            this.canBeEasilyDeleted = canBeEasilyDeleted;
            this.extraFilterForReload = extraFilterForReload;
        }

        /// <summary>
        /// These properties are public and writable, so a usage such as [DisplayClassAs("a", "b",
        /// "c", "d", ExtraFilterForReload = "x")] can fill a field that the chosen constructor
        /// leaves unset. Because they are virtual, a subclass can override what is reported.
        /// </summary>
        public virtual string Translation { get => translation; set => translation = value; }
        public virtual string Icon { get => icon; set => icon = value; }
        public virtual string SqlTable { get => sqlTable; set => sqlTable = value; }
        public virtual string VmTable { get => vmTable; set => vmTable = value; }
        public virtual bool CanBeEasilyDeleted { get => canBeEasilyDeleted; set => canBeEasilyDeleted = value; }
        public virtual string ExtraFilterForReload { get => extraFilterForReload; set => extraFilterForReload = value; }
        public virtual int ClassID { get => classID; set => classID = value; }
    }


    /// <summary>
    /// Restricted to properties, so putting it on a class or method is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ComboAsAttribute : Attribute
    {
        /// <summary>
        /// The three path and source strings are stored exactly as given, and nothing here checks
        /// that they name real members.
        /// </summary>
        private string selectedPath;
        private string displayMemberPath;
        private string itemsSource;
        private bool itemsSourceCannotBeAdded;
        /// <summary>
        /// Only the six-argument constructor sets this, so search is hidden for every shorter
        /// overload unless SearchIsVisible is set as a named argument.
        /// </summary>
        private bool searchIsVisible;
        /// <summary>
        /// This starts true, so the three- and four-argument constructors leave the combo enabled.
        /// Only the five- and six-argument constructors can turn it off.
        /// </summary>
        private bool isenabled = true;

        /// <summary>
        /// Leaves ItemsSourceCannotBeAdded and SearchIsVisible false and the combo enabled.
        /// </summary>
        public ComboAsAttribute(string selectedPath, string displayMemberPath, string itemsSource)
        {
            this.selectedPath = selectedPath;
            this.displayMemberPath = displayMemberPath;
            this.itemsSource = itemsSource;
        }

        public ComboAsAttribute(string selectedPath, string displayMemberPath, string itemsSource, bool itemsSourceCannotBeAdded)
        {
            this.selectedPath = selectedPath;
            this.displayMemberPath = displayMemberPath;
            this.itemsSource = itemsSource;
            this.itemsSourceCannotBeAdded = itemsSourceCannotBeAdded;
        }

        /// <summary>
        /// Example: ("Id", "Name", "Items", true, false) gives a disabled combo whose source cannot
        /// be added to, with search hidden.
        /// </summary>
        public ComboAsAttribute(string selectedPath, string displayMemberPath, string itemsSource, bool itemsSourceCannotBeAdded, bool isenabled)
        {
            this.selectedPath = selectedPath;
            this.displayMemberPath = displayMemberPath;
            this.itemsSource = itemsSource;
            this.itemsSourceCannotBeAdded = itemsSourceCannotBeAdded;
            this.isenabled = isenabled;
        }

        public ComboAsAttribute(string selectedPath, string displayMemberPath, string itemsSource, bool itemsSourceCannotBeAdded, bool isenabled, bool searchIsVisible)
        {
            this.selectedPath = selectedPath;
            this.displayMemberPath = displayMemberPath;
            this.itemsSource = itemsSource;
            this.itemsSourceCannotBeAdded = itemsSourceCannotBeAdded;
            this.isenabled = isenabled;
            this.searchIsVisible = searchIsVisible;
        }

        public virtual string ItemsSource { get => itemsSource; set => itemsSource = value; }
        public virtual bool ItemsSourceCannotBeAdded { get => itemsSourceCannotBeAdded; set => itemsSourceCannotBeAdded = value; }
        public virtual bool SearchIsVisible { get => searchIsVisible; set => searchIsVisible = value; }
        public virtual bool IsEnabled { get => isenabled; set => isenabled = value; }
        public virtual string SelectedPath { get => selectedPath; set => selectedPath = value; }
        public virtual string DisplayMemberPath { get => displayMemberPath; set => displayMemberPath = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IconAndImageAttribute : Attribute
    {
        /// <summary>
        /// These three flags are independent, so nothing stops IsIcon and IsImage from both being
        /// true or both false.
        /// </summary>
        private bool useCorporateColorAutomatically;
        private bool isIcon;
        private bool isImage;
        private int heightPixels;
        /// <summary>
        /// This is the default size unless the constructor taking h and w is used. Its arguments
        /// come height first, then width. The heightPixels constructor keeps 40 by 80 and only sets
        /// HeightPixels, which stays 0 for the other two constructors.
        /// </summary>
        double h = 40;
        double w = 80;
        /// <summary>
        /// Keeps the 40 by 80 default size and leaves HeightPixels 0.
        /// </summary>
        public IconAndImageAttribute(bool useCorporateColorAutomatically, bool isIcon, bool isImage)
        {
            this.useCorporateColorAutomatically = useCorporateColorAutomatically;
            this.isIcon = isIcon;
            this.isImage = isImage;
        }
        /// <summary>
        /// Overload resolution chooses this constructor by argument count. (true, false, true, 60,
        /// 120) sets H 60 and W 120, converting the int literals to double, while (true, false,
        /// true, 60) goes to the int heightPixels constructor instead.
        /// </summary>
        public IconAndImageAttribute(bool useCorporateColorAutomatically, bool isIcon, bool isImage, double h, double w)
        {
            this.useCorporateColorAutomatically = useCorporateColorAutomatically;
            this.isIcon = isIcon;
            this.isImage = isImage;
            this.h = h;
            this.w = w;
        }        
        public IconAndImageAttribute(bool useCorporateColorAutomatically, bool isIcon, bool isImage, int heightPixels)
        {
            this.useCorporateColorAutomatically = useCorporateColorAutomatically;
            this.isIcon = isIcon;
            this.isImage = isImage;
            this.heightPixels = heightPixels;
        }

        public virtual bool UseCorporateColorAutomatically { get => useCorporateColorAutomatically; set => useCorporateColorAutomatically = value; }
        public virtual bool IsIcon { get => isIcon; set => isIcon = value; }
        
        public virtual double W { get => w; set => w = value; }
        public virtual double H { get => h; set => h = value; }

        public virtual int HeightPixels { get => heightPixels; set => heightPixels = value; }

        public virtual bool IsImage { get => isImage; set => isImage = value; }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreRenderAttribute : Attribute
    {
        private bool ignoreThis;
        /// <summary>
        /// The parameterless form leaves IgnoreThis false, so a bare [IgnoreRender] reports false.
        /// Only [IgnoreRender(true)] or IgnoreThis = true makes it true.
        /// </summary>
        public IgnoreRenderAttribute()
        {
            
        }
        public IgnoreRenderAttribute(bool ignoreThis)
        {
            this.ignoreThis = ignoreThis;
        }

        public virtual bool IgnoreThis { get => ignoreThis; set => ignoreThis = value; }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class MultiChoiceAsAttribute : Attribute
    {
        private string selectedPath;
        private string displayMemberPath;
        private string itemsSource;
        private string labelRecource;
        private string icon_source;
        private int height;
        /// <summary>
        /// The only constructor takes all six values, so every usage must supply each of them;
        /// there are no defaults.
        /// </summary>
        public MultiChoiceAsAttribute(string selectedPath, string displayMemberPath, string itemsSource, string labelRecource, string icon_source, int height)
        {
            this.selectedPath = selectedPath;
            this.displayMemberPath = displayMemberPath;
            this.itemsSource = itemsSource;
            this.labelRecource = labelRecource;
            this.icon_source = icon_source;
            this.height = height;
        }
        
        public virtual int Height { get => height; set => height = value; }
        public virtual string Icon_source { get => icon_source; set => icon_source = value; }
        public virtual string LabelRecource { get => labelRecource; set => labelRecource = value; }
        public virtual string ItemsSource { get => itemsSource; set => itemsSource = value; }
        public virtual string SelectedPath { get => selectedPath; set => selectedPath = value; }
        public virtual string DisplayMemberPath { get => displayMemberPath; set => displayMemberPath = value; }
    }


    /// <summary>
    /// A marker that carries no readable value: only its presence on a property can matter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IsImportantAttribute : Attribute
    {
        private bool ignoreThis;
        public IsImportantAttribute()
        {
        }
    }

    /// <summary>
    /// A marker with no data, restricted to properties; reading code can only test whether it is
    /// present.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TimeStampAttribute : Attribute
    {
        
        public TimeStampAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class GetsParentPrimaryKeyAsValueAlwaysAttribute : Attribute
    {
        private bool getsParentPrimaryKeyAsValueAlwaysAttribute;
        /// <summary>
        /// The flag is stored as given, so [GetsParentPrimaryKeyAsValueAlways(false)] still marks
        /// the property. A reader has to check GetsParentPrimaryKeyAsValueAlways, not just whether
        /// the attribute is present.
        /// </summary>
        public GetsParentPrimaryKeyAsValueAlwaysAttribute( bool getsParentPrimaryKeyAsValueAlwaysAttribute)
        {
            this.getsParentPrimaryKeyAsValueAlwaysAttribute = getsParentPrimaryKeyAsValueAlwaysAttribute;
        }

        public virtual bool GetsParentPrimaryKeyAsValueAlways { get => getsParentPrimaryKeyAsValueAlwaysAttribute; set => getsParentPrimaryKeyAsValueAlwaysAttribute = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ShowButNotSaveAttribute : Attribute
    {
        private bool showButNotSave;
        /// <summary>
        /// As with the other single-bool attributes, a false argument still attaches the attribute,
        /// so the value, not its presence, carries the setting.
        /// </summary>
        public ShowButNotSaveAttribute(bool showButNotSave)
        {
            this.showButNotSave = showButNotSave;
        }

        public virtual bool ShowButNotSave { get => showButNotSave; set => showButNotSave = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SaveUserModificationsAttribute : Attribute
    {
        private bool saveUserModifications;
        public SaveUserModificationsAttribute(bool saveUserModifications)
        {
            this.saveUserModifications = saveUserModifications;
        }

        public virtual bool SaveUserModifications { get => saveUserModifications; set => saveUserModifications = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayAsGridAttribute : Attribute
    {
        private bool displayAsGrid;
        private bool crudEnabled;
        private string gridColumns;
        /// <summary>
        /// gridColumns is kept as one string exactly as passed; nothing here splits it or checks
        /// its format.
        /// </summary>
        public DisplayAsGridAttribute(bool displayAsGrid,  bool crudEnabled, string gridColumns)
        {
            this.displayAsGrid = displayAsGrid;
            this.crudEnabled = crudEnabled;
            this.gridColumns = gridColumns;
        }

        public virtual bool DisplayAsGrid { get => displayAsGrid; set => displayAsGrid = value; }
        public virtual bool CrudEnabled { get => crudEnabled; set => crudEnabled = value; }
        public virtual string GridColumns { get => gridColumns; set => gridColumns = value; }
    }

    /// <summary>
    /// Unlike the other types it has no Attribute suffix, so usages must write the full name,
    /// [XMLLangListType(...)].
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XMLLangListType : Attribute
    {
        private bool useAPPLanguages;
        private bool useWEBLanguages;
        private bool useIconColumnForEachLanguage;
        private bool useIconColumnTextForEachLanguage = true;
        /// <summary>
        /// The two-argument form leaves the icon column off and the icon column text on.
        /// </summary>
        public XMLLangListType(bool useAPPLanguages, bool useWEBLanguages)
        {
            this.useAPPLanguages = useAPPLanguages;
            this.useWEBLanguages = useWEBLanguages;
            this.useIconColumnTextForEachLanguage = true;
        }
        /// <summary>
        /// This is the only constructor that can turn UseIconColumnTextForEachLanguage off, or
        /// UseIconColumnForEachLanguage on.
        /// </summary>
        public XMLLangListType(bool useAPPLanguages, bool useWEBLanguages, bool useIconColumnForEachLanguage, bool useIconColumnTextForEachLanguage)
        {
            this.useAPPLanguages = useAPPLanguages;
            this.useWEBLanguages = useWEBLanguages;
            this.useIconColumnForEachLanguage = useIconColumnForEachLanguage;
            this.useIconColumnTextForEachLanguage = useIconColumnTextForEachLanguage;
        }

        public virtual bool UseAPPLanguages { get => useAPPLanguages; set => useAPPLanguages = value; }
        public virtual bool UseWEBLanguages { get => useWEBLanguages; set => useWEBLanguages = value; }
        public virtual bool UseIconColumnForEachLanguage { get => useIconColumnForEachLanguage; set => useIconColumnForEachLanguage = value; }
        public virtual bool UseIconColumnTextForEachLanguage { get => useIconColumnTextForEachLanguage; set => useIconColumnTextForEachLanguage = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IsPrimaryKeyAttribute : Attribute
    {
        private bool isPrimaryKey;
        public IsPrimaryKeyAttribute(bool isPrimaryKey)
        {
            this.isPrimaryKey = isPrimaryKey;
        }

        public virtual bool IsPrimaryKey { get => isPrimaryKey; set => isPrimaryKey = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IsTakingValueFromAttribute : Attribute
    {
        private string parentPropertyToTakeValueFrom;
        /// <summary>
        /// The parent property name is stored as text, and nothing here checks that such a property
        /// exists.
        /// </summary>
        public IsTakingValueFromAttribute(string parentPropertyToTakeValueFrom)
        {
            this.parentPropertyToTakeValueFrom = parentPropertyToTakeValueFrom;
        }
        public virtual string ParentPropertyToTakeValueFrom { get => parentPropertyToTakeValueFrom; set => parentPropertyToTakeValueFrom = value; }
    }

    /// <summary>
    /// No AttributeUsage, so by default it can be applied to any target, not only properties.
    /// </summary>
    public class IsDateAttribute : Attribute
    {
        private bool isShort;

        public virtual bool IsShort { get => isShort; set => isShort = value; }

        public IsDateAttribute(bool isShort)
        {
            this.isShort = isShort;
        }
    }

    /// <summary>
    /// A marker with no data and no AttributeUsage, so it can be placed on any target.
    /// </summary>
    public class ShowTotalAttribute : Attribute
    {
        public ShowTotalAttribute()
        {
        }
    }

    /// <summary>
    /// A marker like ShowTotalAttribute; only whether it is present can matter.
    /// </summary>
    public class IsCompulsoryAttribute : Attribute
    {
        public IsCompulsoryAttribute()
        {
        }
    }

    /// <summary>
    /// No AttributeUsage, so by default it can be applied to any target, not only properties.
    /// </summary>
    public class IsProgressAttribute : Attribute
    {
        private bool isProgress;
        private bool alsoAbsolute;

        public virtual bool IsProgress { get => isProgress; set => isProgress = value; }
        public virtual bool AlsoAbsolute { get => alsoAbsolute; set => alsoAbsolute = value; }

        /// <summary>
        /// AlsoAbsolute stays false with this overload.
        /// </summary>
        public IsProgressAttribute(bool isProgress)
        {
            this.isProgress = isProgress;
        }
        public IsProgressAttribute(bool isProgress, bool alsoAbsolute)
        {
            this.isProgress = isProgress;
            this.alsoAbsolute = alsoAbsolute;
        }
    }

    /// <summary>
    /// The constructors are split by the type of their first argument: a bool means money, a byte
    /// means decimal places. No constructor sets both, so DecimalPoints stays 0 for the money forms
    /// unless it is set as a named argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NumberingAttribute : Attribute
    {
        private bool isMoney;
        private bool isPercent;
        private byte decimalPoints;
        private string color;
        public virtual bool IsMoney { get => isMoney; set => isMoney = value; }
        public virtual bool IsPercent { get => isPercent; set => isPercent = value; }
        public virtual byte DecimalPoints { get => decimalPoints; set => decimalPoints = value; }
        public virtual string Color { get => color; set => color = value; }

        /// <summary>
        /// [Numbering(true)] comes here. [Numbering(2)] does not, because the constant 2 converts
        /// implicitly to byte but not to bool, so it goes to the byte overload.
        /// </summary>
        public NumberingAttribute(bool isMoney)
        {
            this.isMoney = isMoney;
        }

        public NumberingAttribute(bool isMoney, string color)
        {
            this.isMoney = isMoney;
            this.color = color;
        }

        /// <summary>
        /// The argument must be a constant from 0 to 255; a larger literal fails to compile because
        /// it no longer converts to byte.
        /// </summary>
        public NumberingAttribute(byte decimalPoints)
        {
            this.decimalPoints = decimalPoints;
        }

        public NumberingAttribute(byte decimalPoints, string color)
        {
            this.decimalPoints = decimalPoints;
            this.color = color;
        }

        /// <summary>
        /// This is the only constructor that sets IsPercent.
        /// </summary>
        public NumberingAttribute(byte decimalPoints, string color, bool isPercent)
        {
            this.decimalPoints = decimalPoints;
            this.color = color;
            this.isPercent = isPercent;
        }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class DontCopyAttribute : Attribute
    {
        private bool dontCopy;
        public DontCopyAttribute(bool dontCopy)
        {
            this.dontCopy = dontCopy;
        }

        public virtual bool DontCopy { get => dontCopy; set => dontCopy = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NameInSqlTableAttribute : Attribute
    {
        private string column;
        public NameInSqlTableAttribute(string column)
        {
            this.column = column;
        }
        /// <summary>
        /// The property name differs from the constructor parameter, so a named argument must be
        /// written ColumnInSql = "...".
        /// </summary>
        public virtual string ColumnInSql { get => column; set => column = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MSSSQLTypeAttribute : Attribute
    {
        private string mssqltype;
        /// <summary>
        /// The SQL type text is stored as written and is not checked here.
        /// </summary>
        public MSSSQLTypeAttribute(string mssqltype)
        {
            this.mssqltype = mssqltype;
        }
        public virtual string MSSSQLType { get => mssqltype; set => mssqltype = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IsRequiredToFillAttribute : Attribute
    {
        private bool isRequiredToFill;

        /// <summary>
        /// The parameterless form leaves IsRequiredToFill false, so a bare [IsRequiredToFill]
        /// reports false.
        /// </summary>
        public IsRequiredToFillAttribute()
        {
        }

        public IsRequiredToFillAttribute(bool isRequiredToFill)
        {
            this.isRequiredToFill = isRequiredToFill;
        }

        public virtual bool IsRequiredToFill { get => isRequiredToFill; set => isRequiredToFill = value; }
    }

    /// <summary>
    /// The only attribute here that implements INotifyPropertyChanged, so a holder of this instance
    /// can listen for changes to FailedValidation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FailedValidationAttribute : Attribute, INotifyPropertyChanged
    {
        private bool failedValidation;
        /// <summary>
        /// The constructor assigns the field directly, so creating the attribute raises no event.
        /// </summary>
        public FailedValidationAttribute(bool failedValidation)
        {
            this.failedValidation = failedValidation;
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the new value equals
        /// the old one.
        /// </summary>
        public virtual bool FailedValidation { get => failedValidation; set {
            failedValidation = value;
                // The explicit name matches what CallerMemberName would supply from this setter
                // anyway.
                RaisePropertyChanged("FailedValidation");
                
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the null-conditional call does nothing, so setting the value
            // never throws for lack of a handler.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OrdinalNoAttribute : Attribute
    {
        private short ordinalNo;
        /// <summary>
        /// Takes a short, so the number must fit between -32768 and 32767.
        /// </summary>
        public OrdinalNoAttribute(short ordinalNo)
        {
            this.ordinalNo = ordinalNo;
        }
        public virtual short OrdinalNo { get => ordinalNo; set => ordinalNo = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FileAttachedAttribute : Attribute
    {
        private DocumentNature parentType;
        private string relatedIDProperty;
        /// <summary>
        /// Pairs a DocumentNature value with the name of a property; the name is stored as text and
        /// not checked against the class.
        /// </summary>
        public FileAttachedAttribute(DocumentNature _parentType, string _relatedIDProperty)
        {
            this.parentType = _parentType;
            this.relatedIDProperty = _relatedIDProperty;
        }
        public virtual DocumentNature ParentType { get => parentType; set => parentType = value; }
        public virtual string RelatedIDProperty { get => relatedIDProperty; set => relatedIDProperty = value; }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnWidthAttribute : Attribute
    {
        private int columnWidth;
        /// <summary>
        /// The constructor takes a short but the field is an int. [ColumnWidth(120)] compiles
        /// because the constant 120 fits in short, while the ColumnWidth named argument accepts the
        /// wider int range.
        /// </summary>
        public ColumnWidthAttribute(short columnWidth)
        {
            this.columnWidth = columnWidth;
        }

        public virtual int ColumnWidth { get => columnWidth; set => columnWidth = value; }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnColorAttribute : Attribute
    {
        private string columnColor;
        /// <summary>
        /// The colour is kept as a raw string, and no format is parsed or checked here.
        /// </summary>
        public ColumnColorAttribute(string columnColor)
        {
            this.columnColor = columnColor;
        }

        public virtual string ColumnColor { get => columnColor; set => columnColor = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IsUniqueAttribute : Attribute
    {
        private bool isUnique;
        public IsUniqueAttribute(bool isUnique)
        {
            this.isUnique = isUnique;
        }

        public virtual bool IsUnique { get => isUnique; set => isUnique = value; }
    }

    

    /// <summary>
    /// A plain class, not an attribute. It pairs a string with a WPF Control instance, and both
    /// properties start null.
    /// </summary>
    public class SampleInjection
    {
        public string SampleString { get; set; }
        public System.Windows.Controls.Control Control { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OnlyAdminAttribute : Attribute
    {
        private bool onlyAdmin;
        /// <summary>
        /// Unlike IgnoreRender and IsRequiredToFill, the parameterless form sets the flag true, so
        /// a bare [OnlyAdmin] means admin-only.
        /// </summary>
        public OnlyAdminAttribute()
        {
            onlyAdmin = true;
        }
        public OnlyAdminAttribute(bool onlyAdmin)
        {
            this.onlyAdmin = onlyAdmin;
        }

        public virtual bool OnlyAdmin { get => onlyAdmin; set => onlyAdmin = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SamlpeButtonAttribute : Attribute
    {
        private string sampleValue;
        private int sample_string_id;
        /// <summary>
        /// Each constructor sets one field and leaves the other at its default: null for
        /// SampleValue, 0 for Sample_string_id. These properties are not virtual, unlike those on
        /// most attributes here.
        /// </summary>
        public SamlpeButtonAttribute(string sampleValue)
        {
            this.sampleValue = sampleValue;
        }

        public SamlpeButtonAttribute(int sample_string_id)
        {
            this.sample_string_id = sample_string_id;
        }
        public string SampleValue { get => sampleValue; set => sampleValue = value; }
        public int Sample_string_id { get => sample_string_id; set => sample_string_id = value; }
    }
    [AttributeUsage(AttributeTargets.Property)]
    public class IsSecretAttribute : Attribute
    {
        private string secrettype;

        /// <summary>
        /// The parameterless form leaves SecretType null, so only presence marks the property.
        /// </summary>
        public IsSecretAttribute()
        {
        }

        public IsSecretAttribute(string _secrettype)
        {
            this.secrettype = _secrettype;
        }

        public virtual string SecretType { get => secrettype; set => secrettype = value; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CustomColumnAttribute : Attribute
    {
        private bool isCustomColumn;
        private string customColumnKey;
        /// <summary>
        /// Both values are required positionally, and the key is stored as given.
        /// </summary>
        public CustomColumnAttribute(bool isCustomColumn, string customColumnKey)
        {
            this.isCustomColumn = isCustomColumn;
            this.customColumnKey = customColumnKey;
        }

        public virtual bool IsCustomColumn { get => isCustomColumn; set => isCustomColumn = value; }
        public virtual string CustomColumnKey { get => customColumnKey; set => customColumnKey = value; }
    }

    /// <summary>
    /// Indicates that the marked method invokes <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        /// <summary>
        /// Leaves ParameterName null. Since the property has no setter, it can be filled only
        /// through the string constructor, not through a named argument.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute() { }
        public NotifyPropertyChangedInvocatorAttribute(string parameterName) => ParameterName = parameterName;

        /// <summary>
        /// Gets the name of the parameter in which the property name is passed as a string
        /// </summary>
        public string ParameterName { get; }
    }

    /// <summary>
    /// The label of a property: a resource key for its translation, and optionally an icon.
    /// Enabled stays true and Icon null unless a named argument sets them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayAsAttribute : Attribute
    {
        private string translation;
        private bool enabled = true;
        private string icon;
        /// <summary>
        /// The translation is the only positional argument. Enabled or Icon must be given as named
        /// arguments, for example Enabled = false.
        /// </summary>
        public DisplayAsAttribute(string translation)
        {
            this.translation = translation;
        }

        public virtual string Translation { get => translation; set => translation = value; }
        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public virtual string Icon { get => icon; set => icon = value; }
    }
}
