/*
 * A panel for an MQTT tag address, made of a topic text box, a QoS drop-down offering 0, 1 or 2,
 * and a retain check box. Apply, or Enter, joins them as topic.qos.retain into the driver's
 * TagAddressDesignMode and disposes the panel's parent, which closes the host form. Escape closes
 * the form without storing anything. The driver-taking constructor also preselects QoS 0, which
 * the parameterless one does not.
 */
using System;
using System.Windows.Forms;

namespace MQTT
{
    public partial class ctlTagDesign : UserControl
    {
        private MQTT myDriver;
        public ctlTagDesign()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor leaves myDriver null and no QoS selected.
        /// </summary>
        public ctlTagDesign(MQTT m_Driver)
        {
            try
            {
                this.InitializeComponent();

                this.myDriver = m_Driver;
                // Without this selection, cbxQos.Text would be empty and the address would come
                // out as "plant/temp..False".
                this.cbxQos.SelectedIndex = 0;
            }
            catch (Exception ex)
            {

            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                // topic.qos.retain, the form that Read and Write split on '.', e.g. "plant/temp.1.False".
                this.myDriver.TagAddressDesignMode = this.txtTopic.Text.Trim() + "." + this.cbxQos.Text + "." + this.cbxRetain.Checked.ToString();

                this.Parent.Dispose();
            }
            catch (Exception ex)
            {

            }
        }

        private void ctlTagDesign_Load(object sender, EventArgs e)
        {
            // The handler goes on the button as well as the panel, so Enter and Escape still work
            // when the button is focused.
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
                    // Enter builds and stores the address exactly as a click would.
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
