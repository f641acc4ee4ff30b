// Stand-in for the base framework's window class (CALLAZA.Base.BaseForm.CALLAZA_BaseForm): the
// plain WinForms window the add-on puts its own controls on (the report viewer).
namespace CALLAZA.Base.BaseForm
{
    public class CALLAZA_BaseForm : System.Windows.Forms.Form
    {
        public CALLAZA_BaseForm()
        {
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        }
    }
}
