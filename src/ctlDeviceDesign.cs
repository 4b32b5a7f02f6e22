/*
 * A panel for entering a device ID. Apply, or Enter, trims the typed text into the driver's
 * DeviceIDDesignMode and then disposes the panel's parent, which closes a host form that holds it;
 * Escape disposes the parent without storing anything. Only the constructor that takes the driver
 * sets myDriver. With the parameterless one, Apply throws a null reference, that exception is
 * caught, and the form stays open.
 */
using System;
using System.Windows.Forms;

namespace MQTT
{
    public partial class ctlDeviceDesign : UserControl
    {
        private MQTT myDriver;
        public ctlDeviceDesign()
        {
            InitializeComponent();
        }

        public ctlDeviceDesign(MQTT m_Driver)
        {
            try
            {
                this.InitializeComponent();

                this.myDriver = m_Driver;
            }
            catch (Exception ex)
            {

            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                this.myDriver.DeviceIDDesignMode = this.txtDeviceID.Text.Trim();

                this.Parent.Dispose();
            }
            catch (Exception ex)
            {

            }
        }

        private void ctlDeviceDesign_Load(object sender, EventArgs e)
        {
            // Both the panel and the Apply button get the key handler, so Enter or Escape works
            // while the button has the focus. It is hooked on Load, so it is not active before the
            // panel is first shown.
            this.KeyPress += new KeyPressEventHandler(iCheckKey);
            this.btnApply.KeyPress += new KeyPressEventHandler(iCheckKey);
        }

        // Check button enter => edit
        private void iCheckKey(object sender, KeyPressEventArgs e)
        {
            try
            {

                if (e.KeyChar == (char)Keys.Enter) // nhan enter
                {
                    // Enter goes down the same path as a click, storing the ID and closing the
                    // parent.
                    this.btnApply_Click(sender, e);
                }
                // Escape closes the panel without applying.
                if (e.KeyChar == (char)Keys.Escape)
                {
                    this.Parent.Dispose();
                }
            }
            catch
            {

            }

        }// iCheckKey
    }
}
