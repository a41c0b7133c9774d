namespace App.MessageBoxes
{
    internal partial class MessageBoxForm
    {
        public MessageBoxForm()
        {
            InitializeComponent();
        }

        internal partial class GradientPanel
        {
            // Точка запуска обфускатора: запускать нечего
            private static void jEKhE3r6ApsarbEgCA5(object instance)
            {
            }
        }
    }
}
