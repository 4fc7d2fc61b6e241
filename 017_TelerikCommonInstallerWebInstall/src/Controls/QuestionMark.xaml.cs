/*
 * Code-behind that only loads the control's markup.
 */
using System.Windows.Controls;

namespace Telerik.CommonInstaller.WebInstaller.Controls
{
    public partial class QuestionMark : UserControl
    {
        public QuestionMark()
        {
            this.InitializeComponent();
        }
    }
}
