using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace GarlaNix
{
    /// <summary>
    /// Конвертер
    /// </summary>
    public class SearchTextToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Конверт
        /// </summary>
        /// <param name="values">Значения</param>
        /// <param name="targetType">Целевой тип</param>
        /// <param name="parameter">Параметр</param>
        /// <param name="culture">Культура</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Если фильтр не установлен, возвращаем Visible
            // Первым должен идти параметр со значением поиска
            // Вторым родительский элемент в котором будет проводиться поиск
            // Если параметр возвращает Default - его не существует. И соответственно возвращаем Visible чтоб не скрывалось ничего.
            try
            {
                // values[2] switches filtering on. When it is unset or false, every row stays
                // visible. An error in this check is swallowed, and filtering then goes ahead.
                if (values[2] == DependencyProperty.UnsetValue || (bool)values[2] == false) 
                {
                    return Visibility.Visible;
                }
            }
            catch
            {

            }

            if (values[0] == DependencyProperty.UnsetValue || (string.IsNullOrEmpty((string)values[0])))
            {
                return Visibility.Visible;
            }

            //Переводим строку в нижний регистр
            string text = ((string)values[0]).ToLower();

            //Если в строке один символ, возвращаем Visible
            if (text.Length < 2)
            {
                return Visibility.Visible;
            }

            object value = values[1];

            // values[3] chooses the source. When it is unset or false, the item is searched
            // through its public string properties by reflection.
            if (values[3] == DependencyProperty.UnsetValue || (bool)values[3] == false)
            {

                System.Reflection.PropertyInfo[] properties = value.GetType().GetProperties();

                Visibility visibility = Visibility.Collapsed;

                // The loop does not stop at the first match; every string property is still read.
                foreach (System.Reflection.PropertyInfo info in properties)
                {

                    //Если значение является строкой, проверяем есть ли там в значениях то что мы ищем
                    //Если да - то возвращаем Visible
                    if (info.PropertyType == typeof(string) && text?.Length > 1
                        && System.Convert.ToString(info.GetValue(value)).ToLower().Contains(text))
                    {
                        visibility = Visibility.Visible;
                    }
                }

                return visibility;
            }
            else
            {
                // Otherwise the item must be a DataRowView. With values[4] unset, every string
                // cell is searched; DBNull and other types are skipped.
                if (values[4] == DependencyProperty.UnsetValue)
                {
                    foreach (object val in ((System.Data.DataRowView)value).Row.ItemArray)
                    {
                        if (val.GetType() == typeof(string) && val.ToString().ToLower().Contains(text))
                        {
                            return Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // values[4] is a column index and must be a boxed int within the row's
                    // ItemArray.
                    if (((System.Data.DataRowView)value).Row.ItemArray[(int)values[4]].ToString().ToLower().Contains(text))
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
