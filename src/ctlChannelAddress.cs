/*
 * Lets the user edit the MQTT channel settings and connect the driver it was built for. The
 * constructor and the Load handler fill the fields with default values, not the driver's current
 * address, so Apply always sends what is on screen. Apply joins the fields into the '!' string
 * that MQTT.ChannelAddress splits and calls Connect. On success it sets the driver's Error to Good
 * and disposes the parent container. Enter and Escape typed into the control or the button trigger
 * Apply and close.
 */
using System;
using System.Windows.Forms;
using System.Net.Http;

namespace MQTT
{
    public partial class ctlChannelAddress : UserControl
    {
        private MQTT myDriver;
        public ctlChannelAddress()
        {
            InitializeComponent();
        }

        public ctlChannelAddress(MQTT m_Driver)
        {
            try
            {
                this.InitializeComponent();

                this.myDriver = m_Driver;
                this.txtClientId.Text = "your-client-id";
                this.txtServerUrl.Text = "broker.mqttdashboard.com";
                this.txtPort.Text = "1883";
                this.txtKeepalive.Text = "15";
                this.txtResposeTimout.Text = "120000";

                txtUsername.Text = "your-username";
                txtPassword.Text = "your-password";

            }
            catch (Exception ex)
            {

            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {


                // The client id box is not part of the string, and slot 6 is always "True". The
                // trailing '!' yields the ninth, empty slot that the ChannelAddress getter needs.
                this.myDriver.ChannelAddress = txtServerUrl.Text.Trim() + "!" + txtPort.Text.Trim() + "!" + txtUsername.Text.Trim() + "!" + txtPassword.Text.Trim() + "!" + txtKeepalive.Text.Trim() + "!" + cbxCleansession.Checked.ToString() + "!" + "True" + "!" + txtResposeTimout.Text.Trim() + "!";

                // cơ chế kiểm tra 
                try
                {

                    if (this.myDriver.Connect() == false)
                    {
                        return;
                    }

                    this.myDriver.Error = ATDriver_Server.ErrorCodes.Good;
                }
                catch (Exception ex)
                {
                    return;
                }

                // Closes the hosting container once Connect has succeeded. A false return or an
                // exception leaves the panel open.
                this.Parent.Dispose();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Load runs after the constructor, so these five fields are reset to their defaults every
        /// time the control loads.
        /// </summary>
        private void ctlChannelAddress_Load(object sender, EventArgs e)
        {
            this.KeyPress += new KeyPressEventHandler(iCheckKey);
            this.btnApply.KeyPress += new KeyPressEventHandler(iCheckKey);


            this.txtClientId.Text = "your-client-id";
            this.txtServerUrl.Text = "broker.mqttdashboard.com";
            this.txtPort.Text = "1883";
            this.txtKeepalive.Text = "15";
            this.txtResposeTimout.Text = "120000";
        }

        // Check button enter => edit
        private void iCheckKey(object sender, KeyPressEventArgs e)
        {
            try
            {

                if (e.KeyChar == (char)Keys.Enter) // nhan enter
                {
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
