// Stand-in for ZALNERO.Common.UI.GradientForm (the maker's WinForms control library): a plain Form.
namespace ZALNERO.Common.UI
{
    public class GradientForm : System.Windows.Forms.Form
    {
    }
}
