namespace DevExpress.XtraEditors { public class XtraForm : System.Windows.Forms.Form { } }
namespace DevExpress.XtraEditors.Controls { }
