namespace ResourceDownloader
{
    public partial class ResourceDownloadController
    {
        public sealed partial class MainForm
        {
            private void InitializeComponent()
            {
                components = new System.ComponentModel.Container();
                SuspendLayout();
                ClientSize = new System.Drawing.Size(120, 40);
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                Name = "MainForm";
                ShowInTaskbar = false;
                Text = "ResourceDownloader";
                ResumeLayout(false);
            }

            // Окно служебное: после показа прячется
            private void MainForm_Shown(object sender, System.EventArgs e)
            {
                Hide();
            }
        }
    }
}
