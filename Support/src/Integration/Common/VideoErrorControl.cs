/*
 * Lays a hidden, centered, fill-docked label over a parent control to show error text. Initialise
 * must run first; it marshals onto the parent's UI thread. Show and Hide set the label directly,
 * so they belong on the UI thread.
 */
using System.Drawing;
using System.Windows.Forms;
using Support;

namespace Integration.Common
{
	public class VideoErrorControl
	{
		public VideoErrorControl()
		{
			this.errorLabel = new Label();
		}

		public void Initialise(Control parent)
		{
			parent.Invoke(new MethodInvoker(delegate()
			{
				this.errorLabel.Dock = DockStyle.Fill;
				this.errorLabel.TextAlign = ContentAlignment.MiddleCenter;
				this.errorLabel.Text = StringTable.ReadString(645);
				this.errorLabel.Font = new Font(StringTable.ReadString(654), 24f);
				this.errorLabel.Visible = false;
				parent.Controls.Add(this.errorLabel);
				this.errorLabel.BringToFront();
			}));
		}

		public void Show(string message)
		{
			this.errorLabel.Text = message;
			this.errorLabel.Visible = true;
		}

		public void Hide()
		{
			this.errorLabel.Visible = false;
		}

		private Label errorLabel;
	}
}
