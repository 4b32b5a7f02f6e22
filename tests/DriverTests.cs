/*
 * Tests the MQTT driver end to end through the surfaces a host uses, against the shared Broker
 * fixture. Its design panels are placed in a Form, filled in by setting text boxes, and applied
 * with the Apply button. Read, Write and Disconnect then run against the broker. Most tests
 * connect through Channel. ReadRetained then gives a tag a fresh topic, publishes a retained
 * message there and polls Read through Until. Where a test must force timing or reach protected
 * members, it uses reflection.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ATDriver_Server;
using MQTTnet;
using MQTTnet.Extensions.ManagedClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The driver as the host joins it: its panels in a Form, then Read, Write and Disconnect
    /// through IATDriver, against a real broker. MQTT.status_connect is static, so the tests run
    /// one at a time, and each tag gets a topic of its own.
    /// </summary>
    public class DriverTests : IClassFixture<Broker>
    {
        /// <summary>
        /// xUnit creates one Broker for the whole class and hands the same instance to every test,
        /// so tests keep apart only through unique topics.
        /// </summary>
        private readonly Broker broker;

        public DriverTests(Broker broker)
        {
            this.broker = broker;
        }

        [Fact]
        public void ChannelPanelApplyWritesTheAddressAndCloses()
        {
            MQTT.MQTT driver = new MQTT.MQTT();
            // Channel clicks Apply; the form is found disposed when the panel closes itself after
            // a successful connect.
            Form form = this.Channel(driver, "120000");

            Assert.True(form.IsDisposed);
            // The address joins its fields with '!': host, the fixture's port, the panel's other
            // defaults, and the timeout as typed.
            Assert.Equal("127.0.0.1!" + this.broker.Port + "!your-username!your-password!15!True!True!120000!", driver.ChannelAddress);
            Assert.Equal(ErrorCodes.Good, driver.Error);
            driver.Disconnect();
        }

        // A port that is not a number faults the setup, so Connect answers false and the panel
        // stays open; a port above 32767 is used.
        [Theory]
        [InlineData("18S3", false)]
        [InlineData("40000", true)]
        public void ChannelPanelClosesOnlyWhenConnectSucceeds(string port, bool closed)
        {
            MQTT.MQTT driver = new MQTT.MQTT();
            Form form = this.Channel(driver, "120000", port);

            Assert.Equal(closed, form.IsDisposed);
            // Disposed here because in the failing case the form is still open.
            form.Dispose();
            driver.Disconnect();
        }

        [Theory]
        [InlineData('\r', true)]
        [InlineData('\x1b', false)]
        public void ChannelPanelEnterAppliesAndEscClosesWithoutApplying(char key, bool applied)
        {
            MQTT.MQTT driver = new MQTT.MQTT();
            // The saved address uses port 1883 while the text box gets the fixture's port, so an
            // applied Enter must change ChannelAddress and Esc must leave it equal.
            string saved = "127.0.0.1!1883!u!p!15!True!True!120000!";
            driver.ChannelAddress = saved;
            Form form = Show(driver.ctlChannelAddress);
            Find(form, "txtServerUrl").Text = "127.0.0.1";
            Find(form, "txtPort").Text = this.broker.Port.ToString();

            // OnKeyPress is protected, so it is invoked by reflection to deliver the key straight
            // to the Apply button: '\r' is Enter and '\x1b' is Escape.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find(form, "btnApply"), new object[] { new KeyPressEventArgs(key) });

            Assert.True(form.IsDisposed);
            Assert.Equal(applied, driver.ChannelAddress != saved);
            driver.Disconnect();
        }

        [Fact]
        public void DevicePanelApplyStoresTheDeviceID()
        {
            IATDriver driver = new MQTT.MQTT();
            Form form = Show(driver.ctlDeviceDesign);
            Find(form, "txtDeviceID").Text = "plc1";
            ((Button)Find(form, "btnApply")).PerformClick();

            Assert.True(form.IsDisposed);
            Assert.Equal("plc1", driver.DeviceIDDesignMode);
        }

        [Fact]
        public void TagPanelApplyStoresTopicQosRetain()
        {
            IATDriver driver = new MQTT.MQTT();
            Form form = Show(driver.ctlTagDesign);
            Find(form, "txtTopic").Text = "plant/temp";
            ((ComboBox)Find(form, "cbxQos")).SelectedIndex = 1;
            ((Button)Find(form, "btnApply")).PerformClick();

            Assert.True(form.IsDisposed);
            // Topic, QoS index and retain flag are joined with dots: index 1 and an unchecked
            // retain give "plant/temp.1.False".
            Assert.Equal("plant/temp.1.False", driver.TagAddressDesignMode);
        }

        [Fact]
        public void ReadSubscribesTheTopicAndReturnsThePublishedValue()
        {
            IATDriver driver = this.Connected("120000");

            Assert.Equal("23.5", this.ReadRetained(driver, "Double", "{\"v\":\"23.5\"}").Value);
            driver.Disconnect();
        }

        // Reads that alternate between topics add no second entry and leave later topics
        // subscribed, and a second driver subscribes the topic the first subscribed last.
        [Fact]
        public void ReadSubscribesEachNewTopicOncePerDriver()
        {
            // Cast to the concrete type so the test can count buf_message.
            MQTT.MQTT first = (MQTT.MQTT)this.Connected("120000");
            string a = this.ReadRetained(first, "Double", "{\"v\":\"1\"}").TagAddress;
            string b = this.ReadRetained(first, "Double", "{\"v\":\"2\"}").TagAddress;
            // Going back to a and then b with plain Reads must not add buffer entries.
            first.TagAddress = a;
            first.Read();
            first.TagAddress = b;
            first.Read();
            SendPack c = this.ReadRetained(first, "Double", "{\"v\":\"3\"}");
            IATDriver second = this.Connected("120000");
            second.TagAddress = c.TagAddress;
            second.TagType = "Double";

            Assert.Equal("3", c.Value);
            // Three distinct topics (a, b, c) give three entries; the repeated Reads of a and b
            // added none.
            Assert.Equal(3, first.buf_message.Count);
            // Until stops at null or at a value, allowing up to 10 s for the retained message on c
            // to reach the second driver.
            Assert.Equal("3", Until(() => second.Read(), sp => sp == null || sp.Value != null, 10).Value);
            first.Disconnect();
            second.Disconnect();
        }

        [Fact]
        public void ReadPublishesTheHeartbeatEveryFiveMinutes()
        {
            IATDriver driver = this.Connected("120000");
            driver.TagAddress = NewTopic() + ".0.False";
            driver.TagType = "Double";
            // Setting timePublish six minutes back puts it past the five-minute interval. Clearing
            // flagPublish makes the next Read the one that publishes.
            typeof(MQTT.MQTT).GetField("timePublish", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(driver, DateTime.Now.AddMinutes(-6));
            typeof(MQTT.MQTT).GetField("flagPublish", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(driver, false);
            // Subscribe waits a second so the listener is in place before Read publishes.
            var heartbeat = this.broker.Subscribe("HMIBellafen", 1);

            driver.Read();

            Assert.Equal("1", Broker.Result(heartbeat));
            driver.Disconnect();
        }

        [Theory]
        [InlineData("Double", "40", "{\"data\": { \"value\" : 40}}")]
        [InlineData("String", "on", "{\"data\": { \"value\" : \"on\"}}")]
        public void WritePublishesTheValueOnTheTagTopic(string type, string value, string payload)
        {
            IATDriver driver = this.Connected("120000");
            string topic = NewTopic();
            var sub = this.broker.Subscribe(topic, 1);

            // Write answers with a status string. The payload carries a Double bare (40) and a
            // String in quotes ("on").
            Assert.Equal("Good", driver.Write(new SendPack { TagAddress = topic + ".1.False", TagType = type, Value = value }));
            Assert.Equal(payload, Broker.Result(sub));
            driver.Disconnect();
        }

        [Fact]
        public void DisconnectStopsReceiving()
        {
            IATDriver driver = this.Connected("120000");
            // The tag address is "topic.0.False"; splitting on '.' recovers the topic because
            // NewTopic contains no dots.
            string topic = this.ReadRetained(driver, "Double", "{\"v\":\"1\"}").TagAddress.Split('.')[0];

            Assert.True(driver.Disconnect());
            this.broker.Publish(topic, "{\"v\":\"2\"}");
            Thread.Sleep(1000);
            // The message published after Disconnect never arrives, so Read still gives the
            // buffered "1".
            Assert.Equal("1", driver.Read().Value);
        }

        [Fact]
        public void LowLowDriverHandsInTheClientThatConnects()
        {
            MQTT.MQTT driver = new MQTT.MQTT();
            IManagedMqttClient client = new MqttFactory().CreateManagedMqttClient();
            Assert.Equal(ATDriverTypes.TCPIP, driver.ATDriverType);
            // The setter casts its value, so anything other than a managed client throws.
            Assert.Throws<InvalidCastException>(() => driver.LowLowDriver = "client");

            driver.LowLowDriver = client;
            // Channel connects with the client passed in; the IsStarted check shows that this very
            // instance was started.
            this.Channel(driver, "120000");

            Assert.Equal("7", this.ReadRetained(driver, "Word", "{\"v\":\"7\"}").Value);
            Assert.True(client.IsStarted);
            driver.Disconnect();
        }

        [Fact]
        public void ReadIsNullWhileDisconnectedAndRecoversAfterReconnect()
        {
            // A private broker, so stopping it leaves the class fixture running for the other
            // tests.
            using (Broker own = new Broker())
            {
                MQTT.MQTT driver = new MQTT.MQTT();
                driver.ChannelAddress = "127.0.0.1!" + own.Port + "!u!p!15!True!True!120000!";
                driver.Connect();
                try
                {
                    SendPack first = this.ReadRetained(driver, "Short", "{\"v\":\"1\"}", own);
                    Assert.Equal("1", first.Value);
                    string topic = first.TagAddress.Split('.')[0];
                    own.Stop();
                    // Polls for up to 10 s until the driver notices the lost connection and Read
                    // returns null.
                    Assert.Null(Until(() => driver.Read(), sp => sp == null, 10));

                    own.Start();
                    // The message is retained, so the driver gets it even if it resubscribes only
                    // after this publish.
                    own.Publish(topic, "{\"v\":\"2\"}");
                    // Up to 40 s is allowed for the driver to reconnect and deliver the new value.
                    Assert.Equal("2", Until(() => driver.Read(), sp => sp != null && sp.Value == "2", 40).Value);
                }
                finally
                {
                    // Reset in finally so that even a failed assertion leaves the static flag
                    // false for the tests that follow.
                    MQTT.MQTT.status_connect = false;
                    driver.Disconnect();
                }
            }
        }

        /// <summary>
        /// Worked cases. Bool "5" gives "1". Word truncates 12.7 to 12 and clamps -3 to 0. Short
        /// clamps 40000 to 32767, and DWord clamps 5000000000 to 4294967295. Long -4.9 becomes -4.
        /// "abc" as Float gives null, as does a bare number, not a string, for Double. A String
        /// keeps its spaces.
        /// </summary>
        [Theory]
        [InlineData("Bool", "{\"v\":\"5\"}", "1")]
        [InlineData("Word", "{\"v\":\"12.7\"}", "12")]
        [InlineData("Word", "{\"v\":\"-3\"}", "0")]
        [InlineData("Short", "{\"v\":\"40000\"}", "32767")]
        [InlineData("DWord", "{\"v\":\"5000000000\"}", "4294967295")]
        [InlineData("Long", "{\"v\":\"-4.9\"}", "-4")]
        [InlineData("Float", "{\"v\":\"abc\"}", null)]
        [InlineData("Double", "{\"v\":23.5}", null)]
        [InlineData("String", "{\"v\":\"two words\"}", "two words")]
        public void ReadFollowsTheTagTypeRules(string type, string message, string expected)
        {
            IATDriver driver = this.Connected("120000");

            SendPack sp = this.ReadRetained(driver, type, message);

            // ReadRetained yields null when the message does not parse, so only a non-null pack
            // has its Value compared.
            Assert.Equal(expected, sp == null ? null : sp.Value);
            driver.Disconnect();
        }

        [Fact]
        public void ReadOfAValueOlderThanTheTimeoutIsNull()
        {
            // A 1000 ms timeout, so any value older than one second counts as stale.
            IATDriver driver = this.Connected("1000");
            this.ReadRetained(driver, "Double", "{\"v\":\"3\"}");

            Thread.Sleep(1500);

            Assert.Null(driver.Read());
            driver.Disconnect();
        }

        [Fact]
        public void EchoOfTheDriversOwnWriteKeepsTheLastValue()
        {
            IATDriver driver = this.Connected("120000");
            SendPack sp = this.ReadRetained(driver, "Double", "{\"v\":\"5\"}");
            // Count 2: the retained "5" arrives first, then the echo of the write, and Result
            // returns that last line.
            var echo = this.broker.Subscribe(sp.TagAddress.Split('.')[0], 2);

            Assert.Equal("Good", driver.Write(new SendPack { TagAddress = sp.TagAddress, TagType = "Double", Value = "7" }));
            Assert.Equal("{\"data\": { \"value\" : 7}}", Broker.Result(echo));
            Thread.Sleep(500);
            // The driver also receives its own write on the subscribed topic, yet Read still
            // reports the last value, 5.
            Assert.Equal("5", driver.Read().Value);
            driver.Disconnect();
        }

        [Theory]
        [InlineData("Bool", "plant/x.0.False", "true")]
        [InlineData("Word", "plant/x.0.False", "70000")]
        [InlineData("Long", "plant/x.0.False", "1.5")]
        [InlineData("Double", "plant/x", "1")]
        public void WriteAnswersWrongForABadValueOrAddress(string type, string address, string value)
        {
            // No Connect: each row is rejected before anything is sent. The rows are "true" for
            // Bool, 70000 for Word, 1.5 for Long, and an address without its QoS and retain parts.
            IATDriver driver = new MQTT.MQTT();

            Assert.Equal("Wrong", driver.Write(new SendPack { TagAddress = address, TagType = type, Value = value }));
        }

        private IATDriver Connected(string timeout)
        {
            MQTT.MQTT driver = new MQTT.MQTT();
            this.Channel(driver, timeout);
            return driver;
        }

        // The channel panel, filled in for the test broker (or another port) and applied.
        private Form Channel(MQTT.MQTT driver, string timeout, string port = null)
        {
            Form form = Show(driver.ctlChannelAddress);
            Find(form, "txtServerUrl").Text = "127.0.0.1";
            // Without a port argument, the fixture's port is used.
            Find(form, "txtPort").Text = port ?? this.broker.Port.ToString();
            // Given in milliseconds; the stale-value test passes "1000".
            Find(form, "txtResposeTimout").Text = timeout;
            ((Button)Find(form, "btnApply")).PerformClick();
            return form;
        }

        // Sets a new tag on its own topic, publishes a retained message there, and reads until
        // the message has come: a value, or null where it does not parse.
        private SendPack ReadRetained(IATDriver driver, string type, string message, Broker at = null)
        {
            string topic = NewTopic();
            // The suffix means QoS 0 and no retain, in the format the tag panel produces.
            driver.TagAddress = topic + ".0.False";
            driver.TagType = type;
            (at ?? this.broker).Publish(topic, message);
            // A pack whose Value is still null means nothing has arrived yet, so polling goes on;
            // a null pack means the message failed to parse.
            return Until(() => driver.Read(), sp => sp == null || sp.Value != null, 10);
        }

        private static SendPack Until(Func<SendPack> read, Func<SendPack, bool> done, int seconds)
        {
            SendPack sp = null;
            // Sleeps 100 ms after each read. On timeout it returns whatever the last read gave,
            // possibly null.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
            {
                sp = read();
                if (done(sp))
                {
                    break;
                }
            }
            return sp;
        }

        private static string NewTopic()
        {
            // The "N" format gives 32 hex digits with no hyphens or dots, which keeps topics
            // unique across tests and splittable on '.'.
            return "test/" + Guid.NewGuid().ToString("N");
        }

        private static Form Show(UserControl panel)
        {
            Form form = new Form();
            form.Controls.Add(panel);
            form.Show();
            // Processes the queued window messages from showing the form before the test fills in
            // fields.
            Application.DoEvents();
            return form;
        }

        private static Control Find(Form form, string name)
        {
            // Searches nested children as well; indexing [0] throws if no control has that name.
            return form.Controls.Find(name, true)[0];
        }
    }
}
