/*
 * Shows a fixed-size About dialog with the caller's title, the version of the assembly containing
 * this form, a one-line subtitle and an OK button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Spectr3NotebookTape
{
  /// <summary>
  /// Окно "О программе"
  /// </summary>
  public class AboutForm : Form
  {
    public AboutForm(string strTitle)
    {
      Label lbTitle = new Label();
      lbTitle.Font = new Font(Font.FontFamily, 14, FontStyle.Bold);
      lbTitle.Location = new Point(20, 20);
      lbTitle.Size = new Size(300, 30);
      lbTitle.Text = strTitle;

      Label lbVersion = new Label();
      lbVersion.Location = new Point(20, 60);
      lbVersion.Size = new Size(300, 40);
      // The "\n" puts the subtitle on a second line, which is why this label is 40 pixels high
      // instead of 30.
      lbVersion.Text = "Версия " + Assembly.GetExecutingAssembly().GetName().Version +
        "\nКонтроль сплошности свай";

      Button btOk = new Button();
      // With DialogResult set, clicking the button closes a form shown by ShowDialog. AcceptButton
      // below makes Enter act the same way.
      btOk.DialogResult = DialogResult.OK;
      btOk.Location = new Point(125, 110);
      btOk.Size = new Size(90, 26);
      btOk.Text = "OK";

      Controls.Add(lbTitle);
      Controls.Add(lbVersion);
      Controls.Add(btOk);
      AcceptButton = btOk;
      ClientSize = new Size(340, 150);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "О программе";
    }
  }
}
