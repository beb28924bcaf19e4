/*
 * Builds and runs T-SQL against SQL Server using the static sqlsett settings, which must be
 * assigned before any call. SaveOrUpdateOneItemOfAClass reads attributes on an item's properties
 * to check required and unique fields. It then builds a parameterised INSERT that returns the new
 * key via OUTPUT, or an UPDATE keyed on the primary key, and runs it. After an insert it adds the
 * item to a list property of gmInstance and selects it in a parent control. SaveLog writes a
 * change record to a logs database on a background task. The TSQL_ helpers each open a fresh
 * connection through TSQL_MakeConnection and report failure as null, false or an exception object.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using GarlaNix;
namespace GarlaNix
{
    //=======================================================================================================================================
    public class QuaberexServerActions
    {
        //===================================================================================================================================
        public static async Task SaveLog(Type T, int ID, int UserID, OperationNature operationNature, QuaberexDocTypes quaberexDocType, string DB, Dictionary<string, (object, object)>? differences = null)
        {
            // The work runs on a thread-pool task, and any exception inside it is caught and
            // dropped, so awaiting SaveLog never throws and the caller cannot tell whether the row
            // was written.
            await Task.Factory.StartNew(() => {
                try
                {
                    var x = T.GetCustomAttributes<DisplayClassAsAttribute>();
                    // The class id comes from the first DisplayClassAsAttribute on T, or is -1
                    // when there is none; any id not above zero is written as NULL in ClassType.
                    int theClassId = (x != null && x.Count() > 0) ? x.ToArray()[0].ClassID : -1;
                    // Each difference becomes [Key] "old"->"new", and the entries are joined by a
                    // comma and a line break; single quotes are doubled because the text sits
                    // inside an N'...' literal. A null side gives empty quotes, so key Name with
                    // (null, "Bob") becomes [Name] ""->"Bob".
                    string theValues = (differences != null) ? String.Join(",\r\n",differences.Select(o=> "[" + o.Key + "] \"" + o.Value.Item1?.ToString().Replace("'", "''") + "\"->\"" + o.Value.Item2?.ToString().Replace("'", "''") + "\"" )) : null;

                    // The row goes to ax_CrudLogs in the database named DB plus _LOGS, so DB Shop
                    // writes to Shop_LOGS; both enums are cast to byte, DocNature is always NULL
                    // and LogDate comes from the server clock.
                    var q = $@"INSERT INTO [{DB}_LOGS].[dbo].[ax_CrudLogs]          
                    (   [IDEntity]
                       ,[DocNature]
                       ,[EntityNature]
                       ,[OperationNature]
                       ,[IDUser]
                       ,[LogDate]
                       ,[MetaData]
                       ,[ClassType])
                    VALUES
                       ({ID}
                       ,NULL
                       ,{(byte)quaberexDocType}
                       ,{(byte)operationNature}
                       ,{UserID}
                       ,CURRENT_TIMESTAMP
                       ,{((differences != null) ? "N'" + theValues + "'" : "NULL")} 
                       ,{((theClassId > 0) ? theClassId.ToString() : "NULL")}
                       );";
                    QuaberexServerActions.TSQL_NONQUERY(q);
                }
                catch { }

            });
                      
        }
        //===================================================================================================================================
        public static SqlConnectionSettings sqlsett { get; set; }

        //-----------------------------------------------------------------------------------------------------------------
        public static string SaveOrUpdateOneItemOfAClass(object theItem, object gmInstance, UIElement _parentControl = null, QuaberexEditOrNewMode EDITMODE = null, bool isAdmin = false)
        {
            //--------------------------
            object theItemLink = theItem;

            //---------------------------------------
            string theErrorMessages = "";
            //--------------------------- check required--------------------
            string DB = sqlsett.DB;
            //-------------------------------------------------------
            List<PropertyAndAttributeInfo> TheProps = QuaberexFetcher.Fill_PropertiesAndAttributes(theItemLink, isAdmin);
            // This is set from the primary-key property in the column loop below, and it is
            // spliced into both the OUTPUT clause and the WHERE clause.
            string? TheIDsqlColumn = null;
            //--------------------------
            var isNew = EDITMODE.IsNew;
            //-----------------------
            string forcedVMtable = null;
            // The required checks walk every public property of the item's runtime type, apart
            // from TheProps, and collect one message line per empty required property before any
            // SQL is built.
            foreach (var prop in theItemLink.GetType().GetProperties())
            {

                var reqAttr = (IsRequiredToFillAttribute[])prop.GetCustomAttributes(typeof(IsRequiredToFillAttribute), false);
                bool isReq = reqAttr.Length > 0 ? reqAttr[0].IsRequiredToFill : false;
                if (isReq)
                {
                    var disAs = (DisplayAsAttribute[])prop.GetCustomAttributes(typeof(DisplayAsAttribute), false);
                    // The label is the application resource keyed by
                    // DisplayAsAttribute.Translation, or a star plus the property name when that
                    // attribute is absent; if the resource is missing, the line shows only the
                    // arrow.
                    string? str1 = disAs.Length > 0 ? (Application.Current.TryFindResource(disAs[0].Translation ?? "") as string) : "✪ " + prop.Name;
                    // For strings, null and empty count as missing but whitespace does not; an
                    // exception from the getter skips the check.
                    try { if (isReq && prop.PropertyType == typeof(String) && (string.IsNullOrEmpty(prop.GetValue(theItem) as string))) theErrorMessages += "\r\n 🡺 " + str1 + "\r\n"; } catch (Exception) { }
                    // Integer, byte, decimal, DateTime and enum types count as missing when null,
                    // zero or default(DateTime); nullable forms match too, because their full
                    // names contain the same text. Convert.ToInt32 rounds, so a decimal 0.4 also
                    // counts as empty.
                    if (isReq && (prop.PropertyType.FullName.Contains("System.Int") || prop.PropertyType.FullName.Contains("System.Byte") || prop.PropertyType.FullName.Contains("System.Decimal") || prop.PropertyType.FullName.Contains("System.DateTime") || prop.PropertyType.IsEnum) && (prop.GetValue(theItem) == null || (prop.GetValue(theItem) is DateTime date ? date == default : Convert.ToInt32(prop.GetValue(theItem)) == 0))) theErrorMessages += "\r\n 🡺 " + str1 + "\r\n";
                }
            }

            // Any missing field returns here before the database is touched, with the localized
            // C_FILL_OR_SELECT heading above the list.
            if (theErrorMessages.Length > 0) { theErrorMessages = (Application.Current.TryFindResource("C_FILL_OR_SELECT") as string) + "\r\n" + theErrorMessages; return theErrorMessages; }
            //-------------------
            DisplayClassAsAttribute[]? _attributes = (DisplayClassAsAttribute[])theItem.GetType().GetCustomAttributes(typeof(DisplayClassAsAttribute), false);
            string? SqlTable_Of_Parent = (_attributes.Length > 0) ? _attributes[0].SqlTable : "noSqlTableFound";
            string classVMTable = (_attributes.Length > 0) ? _attributes[0].VmTable : "noVmTableFound";
            // Both names come from the first DisplayClassAsAttribute on the item's type; without
            // that attribute both get placeholder text, and the save stops here with an error
            // string.
            if (SqlTable_Of_Parent == "noSqlTableFound" | classVMTable == "noVmTableFound")
            {
                MessageBox.Show("44502: Can not be saved, as sql table name is unknown. " + SqlTable_Of_Parent + " " + classVMTable
                );
                return "Error 44502";
            }

            //-------------------
            string sqlQryInsert = "INSERT INTO [" + (SqlTable_Of_Parent.StartsWith("IM+") ? "IM_" : "") + DB + "].[dbo].[" + SqlTable_Of_Parent.Replace("IM+", "") + "] (";
            string sqlQryInsertValues = "";
            // A table name starting with IM+ is read from the database named IM_ plus DB, with the
            // prefix removed. So DB Shop and table IM+Items give [IM_Shop].[dbo].[Items], and
            // table Items gives [Shop].[dbo].[Items].
            string sqlQryUpdate = "UPDATE [" + (SqlTable_Of_Parent.StartsWith("IM+") ? "IM_" : "") + DB + "].[dbo].[" + SqlTable_Of_Parent.Replace("IM+", "") + "] SET ";
            // These are filled from the secret property and the username property; the secret
            // column is written only when both end up non-empty.
            string? str2SecretHashFactor = null;
            string? strU = null;

            //-------------
            foreach (var theProp in TheProps)
            {
                // isNew was read before these bindings were made, so the choice between INSERT and
                // UPDATE follows the mode as it was on entry. If several properties are keys, the
                // last one seen names the key column.
                if (theProp.IsPrimaryKey)
                {
                    EDITMODE.SetBinding(QuaberexEditOrNewMode.IDProperty, new Binding { Path = new PropertyPath(theProp.PropertyInfo.Name), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    EDITMODE.SetBinding(QuaberexEditOrNewMode.IsNewProperty, new Binding { Path = new PropertyPath(theProp.PropertyInfo.Name), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new NumberToBooleanConverter(), ConverterParameter = "Reverse" });
                    TheIDsqlColumn = theProp.NameInSql ?? theProp.PropertyInfo.Name;
                }


                if (theProp.IsSecretForUser)
                {
                    // The username is taken from the first property whose name contains UserName,
                    // and it is later put in front of the secret to form the hash input.
                    strU = TheProps.FirstOrDefault(o => o.PropertyInfo.Name.Contains("UserName")).PropertyInfo.GetValue(theItem)?.ToString();
                    str2SecretHashFactor = theProp.PropertyInfo.GetValue(theItem)?.ToString();
                }


                // Only string properties marked unique with a non-blank value are checked, by
                // reading the matching rows from the same table.
                if (theProp.IsUnique & theProp.PropertyInfo.PropertyType.Name.ToUpper() == "STRING" && !string.IsNullOrWhiteSpace(theProp.PropertyInfo.GetValue(theItem)?.ToString()))
                {
                    string checkUniq = theProp.PropertyInfo.GetValue(theItem)?.ToString();
                    // TSQL_SELECT returns null on any failure, and the null test below then skips
                    // the duplicate check instead of stopping the save.
                    DataTable dtAlreadyAvailableRecords = TSQL_SELECT("SELECT * FROM [" + (SqlTable_Of_Parent.StartsWith("IM+") ? "IM_" : "") + DB + "].[dbo].[" + SqlTable_Of_Parent.Replace("IM+", "") + "] WHERE " + theProp.NameInSql + $" = N'{checkUniq.Replace("'", "''")}';");
                    // An edited record clashes with any row that is not itself.
                    var keyProp = TheProps.First(o => o.IsPrimaryKey);
                    // A new item clashes with any match. An edited one clashes only with a match
                    // whose key, compared as text, differs, so editing row 7 passes when only row
                    // 7 holds the value but fails if row 9 does.
                    if (dtAlreadyAvailableRecords != null)
                        if (EDITMODE.IsNew & dtAlreadyAvailableRecords.Rows.Count >= 1 || !EDITMODE.IsNew & dtAlreadyAvailableRecords.Rows.Cast<DataRow>().Any(r => r[keyProp.NameInSql ?? keyProp.PropertyInfo.Name]?.ToString() != keyProp.PropertyInfo.GetValue(theItem)?.ToString()))
                        {
                            theErrorMessages = "DUPL002: !!!The value \"" + theProp.PropertyInfo.GetValue(theItem)?.ToString() + "\" is already available, no need to create again!!!";
                            return theErrorMessages;
                        }
                }

                // Columns are listed only for non-key properties that are shown, are not marked
                // ShowButNotSave, and have an SQL name.
                if (!theProp.IsPrimaryKey & theProp.Show & !theProp.ShowButNotSave & !string.IsNullOrEmpty(theProp.NameInSql))
                {
                    string nameInSql = theProp.NameInSql;
                    if (theProp.PropertyInfo.PropertyType.Name == "CLASS_IMAGE_EDITABLE")
                    {
                        // Columns of this image type drop "Class" from the SQL name, so PhotoClass
                        // becomes Photo; the parameter added below uses the same renamed key.
                        nameInSql = nameInSql.Replace("Class", "");
                    }
                    // Byte[] properties stay out of the column lists. A secret property is listed
                    // only when both hash inputs are present, which is the same test used when its
                    // parameter is added.
                    if (theProp.PropertyInfo.PropertyType.Name != "Byte[]")
                        if (!theProp.IsSecretForUser || (theProp.IsSecretForUser && !string.IsNullOrEmpty(str2SecretHashFactor) & !string.IsNullOrEmpty(strU)))
                        {
                            // Each column is appended to all three lists with a trailing comma;
                            // the parameter is @ plus the column name, and it must match a
                            // parameter added in the next loop.
                            sqlQryInsert += "[" + nameInSql + "],";
                            sqlQryInsertValues += "@" + nameInSql + ",";
                            sqlQryUpdate += "[" + nameInSql + "]=@" + nameInSql + ",";
                        }

                }
            }

            //--------------------------------------
            var PrimaryKeyProp = TheProps.First(o => o.IsPrimaryKey);


            //-------------
            sqlQryInsert = sqlQryInsert.RemoveLastChar();
            sqlQryUpdate = sqlQryUpdate.RemoveLastChar();
            sqlQryInsertValues = sqlQryInsertValues.RemoveLastChar();
            //-------------
            sqlQryInsert += ") OUTPUT INSERTED." + TheIDsqlColumn! + " VALUES (" + sqlQryInsertValues + ");";
            //-------------
            sqlQryUpdate = sqlQryUpdate + string.Format(" WHERE {0}={1}", TheIDsqlColumn, PrimaryKeyProp.PropertyInfo.GetValue(theItem));
            //----------------
            using SqlConnection connection = TSQL_MakeConnection();
            using SqlCommand comm = new SqlCommand(isNew ? sqlQryInsert : sqlQryUpdate, connection);

            // Values are attached in a second pass that uses the same filter, without the SQL-name
            // test, and picks how to store each value from the property type.
            foreach (var theProp in TheProps)
            {
                if (!theProp.IsPrimaryKey & theProp.Show & !theProp.ShowButNotSave)
                {
                    // A list of XMLLangString is stored as one string made by
                    // Quaberex_LangXMLlistToStringApp with the item's type name.
                    if (theProp.PropertyInfo.PropertyType.FullName.Contains("List`1[[GarlaNix.XMLLangString"))
                        comm.Parameters.AddWithValue(theProp.NameInSql!, (theProp.PropertyInfo.GetValue(theItem) as List<XMLLangString>)!.Quaberex_LangXMLlistToStringApp(theItem.GetType().Name));
                    else if (theProp.PropertyInfo.PropertyType.FullName.Contains("GarlaNix.QuaberexMoney"))
                    {
                        string? xmlList = (theProp.PropertyInfo.GetValue(theItem) as List<QuaberexMoney>).QuaberexSerializeToStringAsXML();
                        comm.Parameters.AddWithValue(theProp.NameInSql!, xmlList);
                    }
                    else if (theProp.IsSecretForUser)
                    {
                        // The stored value is the SHA-256 hex of the username followed by the
                        // secret, so user ann with secret x hashes "annx"; the plain secret is
                        // never sent. When either part is empty, no parameter is added, matching
                        // the omitted column.
                        if (!String.IsNullOrEmpty(str2SecretHashFactor) & !String.IsNullOrEmpty(strU))
                            comm.Parameters.AddWithValue(theProp.NameInSql!, sha256_hash(strU + str2SecretHashFactor) ?? (object)DBNull.Value);
                    }
                    else if (theProp.IsIcon | theProp.IsImage)
                    {
                        if (theProp.PropertyInfo.PropertyType.ToString().Contains("CLASS_IMAGE_EDITABLE"))
                        {
                            // The wrapper's ImageBin bytes are sent as VarBinary sized to the
                            // array, or as DBNull with size 0 when the wrapper or its bytes are
                            // null.
                            byte[]? bin = (theProp.PropertyInfo.GetValue(theItem) as CLASS_IMAGE_EDITABLE)?.ImageBin;
                            comm.Parameters.Add(theProp.NameInSql!.Replace("Class", ""), SqlDbType.VarBinary, bin != null ? bin.Length : 0).Value = bin ?? (object)DBNull.Value;
                        }
                        else if (theProp.PropertyInfo.PropertyType.IsEnum)
                        {
                            comm.Parameters.AddWithValue(theProp.NameInSql!, theProp.PropertyInfo.GetValue(theItem) ?? DBNull.Value);
                        }
                        else
                        {
                            comm.Parameters.Add(theProp.NameInSql!, SqlDbType.VarBinary, theProp.PropertyInfo.GetValue(theItem) != null ? (theProp.PropertyInfo.GetValue(theItem) as byte[]).Length : 0).Value = theProp.PropertyInfo.GetValue(theItem) ?? DBNull.Value;
                        }

                    }

                    else comm.Parameters.AddWithValue(theProp.NameInSql!, theProp.PropertyInfo.GetValue(theItem) ?? DBNull.Value);
                }
            }

            //------------------
            if (PrimaryKeyProp.PropertyInfo.GetValue(theItem).ToString() == "0" || EDITMODE.IsNew)
            {
                // retID stays null until ExecuteScalar returns, which lets the catch below tell a
                // failed insert from a later failure.
                object retID = null;
                try
                {
                    int isOkAndChangeInCurrentCollection = 0;
                    // ExecuteScalar yields the OUTPUT INSERTED key of the new row, and that key is
                    // written back into the item's key property; SetValue needs the returned type
                    // to match the property type.
                    retID = comm.ExecuteScalar();
                    PrimaryKeyProp.PropertyInfo.SetValue(theItem, retID);

                    System.Reflection.PropertyInfo[] ObjectProperties = gmInstance.GetType().GetProperties();

                    // The ID is rebound to the key property, and if it still reads 0, the new key
                    // is set on it directly.
                    EDITMODE.SetBinding(QuaberexEditOrNewMode.IDProperty, new Binding { Path = new PropertyPath(PrimaryKeyProp.PropertyInfo.Name), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    if (EDITMODE.ID == 0) EDITMODE.SetValue(QuaberexEditOrNewMode.IDProperty, PrimaryKeyProp.PropertyInfo.GetValue(theItem));
                    // The insert path sets this flag once the row exists.
                    EDITMODE.IsJustNowSaved = true;
                    if (isOkAndChangeInCurrentCollection == 0)
                    {
                        // forcedVMtable is null on this path, so the target is the gmInstance
                        // property named by VmTable; if no property has that name, nothing is
                        // added.
                        var fieldInfo = ObjectProperties.FirstOrDefault(p => p.Name == (forcedVMtable ?? classVMTable));
                        try
                        {
                            if (fieldInfo != null)
                            {
                                var list = (IList)fieldInfo.GetValue(gmInstance);
                                list.Add(theItem);
                                fieldInfo.SetValue(gmInstance, list);
                            }
                        }
                        catch (Exception)
                        {
                           
                            if (fieldInfo != null)
                            {
                                var obj = (IEnumerable)fieldInfo.GetValue(gmInstance);
                                obj.Cast<object>().ToList().Add(theItem);
                                fieldInfo.SetValue(gmInstance, obj);
                            }


                        }
                        // The new item is selected in the parent control according to the
                        // control's type. A labeled combo box whose Uid contains ATTRNO passes
                        // both this test and the ATTRNO test below, so it is also added to that
                        // box's ItemsSource.
                        if (_parentControl != null && _parentControl is QuaberexLabeledComboBox) (_parentControl as QuaberexLabeledComboBox).Biz_SelectedItem = theItem;
                        if (_parentControl != null && _parentControl is System.Windows.Controls.ComboBox) (_parentControl as System.Windows.Controls.ComboBox).SelectedItem = theItem;
                        if (_parentControl != null && _parentControl is QuaberexComboBox) (_parentControl as QuaberexComboBox).SelectedItem = theItem;
                        if (_parentControl != null && _parentControl is QuaberexLabeledComboBox && ((QuaberexLabeledComboBox)_parentControl).Uid.ToString().Contains("ATTRNO"))
                        {
                            ((IList)((QuaberexLabeledComboBox)_parentControl).ItemsSource).Add(theItem);
                            ((QuaberexLabeledComboBox)_parentControl).Biz_SelectedItem = theItem;
                        }
                        // The date control receives the item as DateTime?, which is null for any
                        // item that is not a DateTime.
                        if (_parentControl != null && _parentControl is QuaberexLabeledDateTime) (_parentControl as QuaberexLabeledDateTime).Biz_Value = theItem as DateTime?;
                        if (_parentControl != null && _parentControl is QuaberexLabeledMultiChoice && ((QuaberexLabeledMultiChoice)_parentControl).Uid.ToString().Contains("ATTRNO")) ((IList)((QuaberexLabeledMultiChoice)_parentControl).ItemsSource).Add(theItem);
                    }

                }
                catch (Exception ex)
                {
                    // Without a returned ID nothing was inserted, and the caller shows the error.
                    if (retID == null) return "SRV010: " + ex.Message;
                    // At this point the row was inserted but a later step threw; after the message
                    // the method still returns an empty string, so the caller sees success.
                    MessageBox.Show("SRV011: Saved but not added to dropdown list. Please restart the software. " + ex.Message);
                    // something went wrong, item was not added to list
                }
            }
            else
            {
                // An update failure returns SRV010 with the SQL message and leaves IsJustNowSaved
                // unset.
                try { comm.ExecuteNonQuery(); } catch (Exception ex) { return "SRV010: " + ex.Message; }
                EDITMODE.IsJustNowSaved = true;
            }

            // An empty string means the item was saved, and every early return above carries
            // non-empty text; exceptions outside the guarded calls propagate to the caller.
            return theErrorMessages;
        }
       



        //=======================================================================================================================================
        public static string? sha256_hash(string value)
        {
            // Hashes the UTF-8 bytes of value and writes each of the 32 digest bytes as two
            // lowercase hex digits, giving 64 characters; for example, byte 10 becomes "0a". The
            // result is never null.
            StringBuilder Sb = new StringBuilder();
            using (var sha256 = SHA256.Create())
            {
                var enc = Encoding.UTF8;
                foreach (Byte b in sha256.ComputeHash(enc.GetBytes(value)))
                    Sb.Append(b.ToString("x2"));
            }
            return Sb.ToString();
        }

        //======================================================================== 
        public static DataTable? TSQL_SELECT(string qrySelect)
        {
            // Results are filled into a DataSet table named Simple, and that table is returned;
            // null means the connection did not open or the query failed.
            var userData = new DataSet();
            // TSQL_MakeConnection hands back an already opened connection or null, and using
            // accepts null, so the state test below covers both cases.
            using (SqlConnection cn = TSQL_MakeConnection()!)
            {
                if (cn != null && cn.State == ConnectionState.Open)
                {
                    using (SqlDataAdapter sqlAdp = new SqlDataAdapter(qrySelect, cn))
                    {
                        int digger = -1;//use digger to enter loop for the first time
                        // digger is reset on each pass. Success sets it to 0 and ends the loop,
                        // while deadlock error 1205 leaves it nonzero, so Fill is retried at once,
                        // without a cap, until it succeeds or another error occurs.
                        while (digger != 0)
                        {
                            digger = -1;
                            try
                            {
                                // A TimeOut of zero or less keeps the command's default timeout.
                                if (sqlsett.TimeOut > 0) sqlAdp.SelectCommand.CommandTimeout = sqlsett.TimeOut;
                                sqlAdp.Fill(userData, "Simple");
                                digger = 0;
                            }
                            catch (SqlException se)
                            {
                                //handle database deadlock errors
                                if (se.Number == 1205)
                                {
                                    digger = 1205;
                                }
                                else
                                {
                                    // Both branches close the connection and return null, so any
                                    // other SqlException ends in null, while exceptions of other
                                    // types propagate.
                                    if (se.Number > 0)
                                    {
                                        cn.Close();
                                        return null;//something went wrong in execution
                                    }
                                    else
                                    {
                                        cn.Close();
                                        return null;//problem with sql table
                                    }
                                }
                            }
                        }
                        cn.Close();
                        return userData!.Tables[0];
                    }
                }
                else
                {
                    return null;//problem with connection
                }
            }
        }

        //======================================================================== 
        public static int? TSQL_SCALAR(string qrySelect)
        {
            // The result is null when there is no connection, no row, or an SqlException other
            // than a deadlock.
            int? retValue = null;
            using (SqlConnection cn = TSQL_MakeConnection()!)
            {
                if (cn != null && cn.State == ConnectionState.Open)
                {
                    using (SqlCommand SqlComm = new SqlCommand(qrySelect, cn))
                    {
                        int digger = -1;//use digger to enter loop for the first time
                        while (digger != 0)
                        {
                            digger = -1;
                            try
                            {
                                if (sqlsett.TimeOut > 0) SqlComm.CommandTimeout = sqlsett.TimeOut;
                                var scalar = SqlComm.ExecuteScalar();
                                // An empty result leaves retValue null. A DBNull value reaches
                                // Convert.ToInt32, which throws InvalidCastException, and because
                                // only SqlException is caught, that exception escapes. A decimal
                                // 3.7 converts to 4.
                                if (scalar != null) retValue = Convert.ToInt32(scalar ?? 0);
                                digger = 0;
                                return retValue;
                            }
                            catch (SqlException se)
                            {
                                //handle database deadlock errors
                                if (se.Number == 1205)
                                {
                                    digger = 1205;
                                }
                                else
                                {
                                    if (se.Number > 0)
                                    {
                                        return null;//something went wrong in execution
                                    }
                                    else
                                    {
                                        return null;//problem with sql table
                                    }
                                }
                            }
                        }
                        cn.Close();
                        return retValue;
                    }
                }
                else
                {
                    return null;//problem with connection
                }
            }
        }

        //======================================================================== 
        public static bool TSQL_NONQUERY(string query)
        {
            // A true result only means the command ran without throwing. When no connection
            // opened, running the command throws, and that also ends in false.
            try
            {
                using (SqlConnection cnn = TSQL_MakeConnection())
                {
                    SqlCommand comm = new SqlCommand(query, cnn);
                    comm.ExecuteNonQuery();
                }
                return true;
            }
            catch (SqlException) { return false; }
            catch (Exception) { return false; }
        }

        //======================================================================== 
        public static Exception? TSQL_NONQUERY_WITH_EXCEPTION(string query)
        {
            // This works like TSQL_NONQUERY but hands back the exception, or null on success. When
            // opening failed, the exception returned comes from running without a connection,
            // since TSQL_MakeConnection drops the original error.
            try
            {
                using (SqlConnection cnn = TSQL_MakeConnection())
                {
                    SqlCommand comm = new SqlCommand(query, cnn);
                    comm.ExecuteNonQuery();
                }
                return null;
            }
            catch (SqlException sqlException)
            {
                return sqlException;
            }
            catch (Exception exception)
            {
                return exception;
            }
        }
        //======================================================================== 
        public static SqlConnection? TSQL_MakeConnection()
        {
            SqlConnection cnn = new SqlConnection();
            // sqlsett must already be assigned, because this read sits outside the try, so a null
            // sqlsett throws to the caller.
            cnn.ConnectionString = sqlsett.ConnString;
            try
            {
                // Any exception from Open yields null with its cause dropped; a caller that gets a
                // connection owns it and must dispose it.
                cnn.Open();
                return cnn;

            }
            catch (InvalidOperationException) {  return null; }
            catch (SqlException) { return null; }

            catch (Exception) {  return null; }
        }
    }
}
