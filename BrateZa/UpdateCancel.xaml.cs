/*
 * Confirmation dialog localized the same way as the other windows, reporting the user's choice
 * through DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace BrateZa
{
    /// <summary>
    /// UpdateCancel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UpdateCancel : Window
    {
        ResourceDictionary resourceDir;

        public UpdateCancel()
        {
            InitializeComponent();

            //다국어 Language Setup
            resourceDir = new ResourceDictionary();

            //현재 언어 구하기
            csCommon common = new csCommon();

            string strLang = common.g_Get_UserSelectedLanguage2();
            System.Globalization.CultureInfo cInfo;
            cInfo = new System.Globalization.CultureInfo(strLang);
            // The culture is set first because SetLanguageDictionary reads the current thread
            // culture to choose the dictionary file.
            System.Threading.Thread.CurrentThread.CurrentCulture = cInfo;

            resourceDir.Source = csSetting.SetLanguageDictionary();
            this.Resources.MergedDictionaries.Add(resourceDir);
        }

        private void BTN_OK_Click_1(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, which then returns true
            // here and false from the cancel button.
            this.DialogResult = true;
        }

        private void BTN_Cancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
