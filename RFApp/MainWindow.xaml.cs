using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarlaNix;
using RFCommon;

namespace RFApp
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private GM Model => (GM)DataContext;

        private void OpenCamera_Click(object sender, RoutedEventArgs e)
        {
            Model.RestartCamera();
            Model.RaiseRunCamera();
        }

        private void CloseCamera_Click(object sender, RoutedEventArgs e)
        {
            Model.StopCamera();
            Model.ClearImageControl();
            Model.RaiseCloseCamera();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) => Model.StopCamera();

        /// <summary>Opens the edit form of one item; a form opened from another form's field goes over it.</summary>
        private void OpenForm(object item, UIElement parentControl)
        {
            if (parentControl == null) FORM_HOST.Children.Clear();
            FORM_HOST.Width = 450;
            FORM_HOST.Children.Add(new QuaberexFillFormGlobal(item, parentControl, GM.DBSettings, Model));
        }

        private void Grid_Create(object sender, RoutedEventArgs e) => OpenForm(Activator.CreateInstance((Type)((FrameworkElement)sender).Tag), null);

        private void Grid_Reload(object sender, RoutedEventArgs e) => App.LoadData(Model);

        private void Grid_RowDoubleClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is DataGridRow row) OpenForm(row.Item, null);
        }

        /// <summary>
        /// Called by an edit form, through dynamic, when a field's add button is pressed: opens a
        /// form for a new item of that field's item type, taken from the field's full list (a searched
        /// field's ItemsSource is a List of object).
        /// </summary>
        public void GLOBAL_FORM_FILL(object sender, RoutedEventArgs e)
        {
            var items = (sender as QuaberexLabeledComboBox)?.ItemsSourceLazy as IEnumerable ?? (sender as QuaberexLabeledComboBox)?.ItemsSource
                ?? (sender as QuaberexLabeledMultiChoice)?.ItemsSource;
            var itemType = items?.GetType().GetInterfaces().Concat(new[] { items.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>))?.GetGenericArguments()[0];
            if (itemType != null && itemType.IsClass && itemType.GetConstructor(Type.EmptyTypes) != null)
                OpenForm(Activator.CreateInstance(itemType), (UIElement)sender);
        }
    }
}
