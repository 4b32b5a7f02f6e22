/*
 * Acts as an MQTT driver for a tag server host. It connects one managed MQTTnet client to a broker
 * and subscribes one topic per tag. It keeps the latest payload of each topic, converts it to the
 * tag's type when the host polls, and publishes written values as small JSON objects. The host
 * sets ChannelAddress, normally through ctlChannelAddress, then calls Connect, then calls Read
 * with TagAddress and TagType set and Write with a filled SendPack. Read registers topics lazily
 * once the connected handler has fired, and the broker callback thread and Read share buf_message
 * under a lock. The static status_connect flag, raised by the disconnected handler, makes every
 * instance's Read return null until the client connects again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.NetworkInformation;


using System.Threading.Tasks;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using MQTTnet;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Client.Options;
using MQTTnet.Client.Subscribing;
using MQTTnet.Client.Disconnecting;
using MQTTClientPartner;
using System.Security;
using System.Management;

namespace MQTT
{
    // Định dạng message nhận về topic 
    public class CustomMqttApplicationMessage : MqttApplicationMessage
    {
        /// <summary>
        /// Each new entry is stamped with the current time. An entry that Read adds before any
        /// message arrives therefore counts as fresh until time_out passes, while its Payload is
        /// still null.
        /// </summary>
        public CustomMqttApplicationMessage()
        {
            Timestamp = DateTime.Now;
        }

        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Holds the number parsed from the tag address. It is cast straight to the MQTTnet QoS
        /// level when subscribing, so only 0, 1 and 2 name a defined MQTT level.
        /// </summary>
        public Int32 QOS { get; set; }
        public Boolean Reatain { get; set; }
    }

    /// <summary>
    /// Message trả về kết quả đọc ghi
    /// </summary>
    public class MessageReceive
    {
        /// <summary>
        /// giá trị đọc về
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Kiểu giá trị trả về
        /// </summary>
        public string Status { get; set; }

    }

    /// <summary>
    /// Driver DorroVik Driver
    /// </summary>
    public class MQTT : ATDriver_Server.IATDriver, IDisposable
    {
        /// <summary>
        /// Trạng thái kết nối false : đang kết nối
        /// true : mất kết nối
        /// </summary>
        public static bool status_connect = false;
        public static bool load_driver = true;

        // khai bao client
        public ManagedMqttClientOptions managedOptions;
        /// <summary>
        /// Created with the driver. ConnectAsync builds a new one only when this is null, so
        /// handlers and subscriptions attach to whichever client is held here, including one set
        /// through LowLowDriver.
        /// </summary>
        public IManagedMqttClient client = new MqttFactory().CreateManagedMqttClient();
        // khai bao vung
        public List<CustomMqttApplicationMessage> buf_message = new List<CustomMqttApplicationMessage>();
        /// <summary>
        /// Thời gian nhận
        /// </summary>
        public int ResponseTimout = 500;

        /// <summary>
        /// biến toàn cục
        /// </summary>
        protected string _ChannelName;
        public List<int> _demmodbus = new List<int>();
        public List<DateTime> _oldtimespan = new List<DateTime>();
        public List<int> _demtimespan = new List<int>();

        /// <summary>
        /// Besides the connection slots listed in ConnectAsync, slot 7 is Read's time-out in
        /// milliseconds. Slot 8 is whatever follows the eighth '!', which is empty for the string
        /// ctlChannelAddress builds.
        /// </summary>
        protected string[] _ChannelAddress;
        protected bool _DeviceDataOrder = true;
        protected string _DeviceName;
        protected string _DeviceID;
        protected string _DeviceNameDesignMode;
        protected string _DeviceIDDesignMode;

        protected string _TagName;
        protected string _TagAddress;
        protected string _TagType;
        protected string _TagClientAccess;
        protected string _TagDescription;

        // biến toàn cục designer mode
        protected string _TagNameDesignMode;
        protected string _TagClientAccessDesignMode;
        protected string _TagAddressDesignMode;
        protected string _TagTypeDesignMode;

        /// <summary>
        /// ctlChannelAddress sets this to Good after a successful Connect. Within this class it
        /// changes only through the Error setter.
        /// </summary>
        protected ATDriver_Server.ErrorCodes _Error;

        // Tạo các loại control
        protected UserControl _ctlChannelAddress;
        protected UserControl _ctlDeviceDesign;
        protected UserControl _ctlTagDesign;
        /// <summary>
        /// Set by the connected handler and never cleared in this class. After the first
        /// connection, Read keeps registering new topics even across later disconnects.
        /// </summary>
        bool successConnect = false;
        bool bit_subcribe = true;
        /// <summary>
        /// Kept per instance, unlike buf_messNone, so each driver instance tracks its own last
        /// registered topic.
        /// </summary>
        string last_topic = null;
        /// <summary>
        /// Static, so the empty-buffer flag is shared by every driver instance.
        /// </summary>
        static bool buf_messNone = false;

        /// <summary>
        /// Read refreshes this from channel slot 7 on every call and compares message age against
        /// it in milliseconds. For example, 120000 keeps a received value usable for two minutes.
        /// </summary>
        private int time_out;
        /// <summary>
        /// Reset to 0 before each scan of buf_message in Read. Any non-zero count means the topic
        /// is already buffered.
        /// </summary>
        private int countExist;
        /// <summary>
        /// True means the next Read takes the current time as the start of a new five-minute
        /// publish window. It starts true and is set again after each periodic publish and after
        /// any exception in Read.
        /// </summary>
        bool flagPublish = true;
        DateTime timePublish;
        /// <summary>
        /// Counter sent by the periodic publish. Its ToString gives plain whole numbers such as 1,
        /// 2, 3.
        /// </summary>
        double countPublish;
        /// <summary>
        /// Khởi tạo Driver
        /// </summary>
        public MQTT()
        {
        }

        /// <summary>
        /// Get, Set Loại Driver
        /// Giá trị trả về là tcpip hoặc serial
        /// </summary>
        public ATDriver_Server.ATDriverTypes ATDriverType
        {
            get
            {
                // Always reports TCPIP, whatever the channel settings are.
                return ATDriver_Server.ATDriverTypes.TCPIP;
            }
        }

        /// <summary>
        /// Lớp lõi dùng lập trình nâng cao
        /// </summary>
        public Object LowLowDriver
        {
            get
            {
                return this.client;
            }
            set
            {
                // A value that is not an IManagedMqttClient throws InvalidCastException here. A
                // replacement client gets the driver's handlers and subscriptions only on the next
                // ConnectAsync.
                this.client = (IManagedMqttClient)value;
            }
        }

        /// <summary>
        /// Tên kênh kết nối
        /// </summary>
        public string ChannelName
        {
            get
            {
                return this._ChannelName;
            }
            set
            {
                this._ChannelName = value;
            }
        }

        /// <summary>
        /// Địa chỉ kênh kết nối ServerUrl!Port!Username!Password!KeepAlive!CleanSession!True!TimeOut!
        /// </summary>
        public string ChannelAddress
        {
            get
            {
                // Rejoins slots 0 to 8 with '!', so it throws IndexOutOfRangeException unless the
                // last assignment split into at least nine pieces; extra pieces are dropped.
                // Example: "h!1883!u!p!15!True!True!120000!" splits into nine pieces, the ninth
                // empty, and comes back out unchanged.
                return this._ChannelAddress[0] + "!" + _ChannelAddress[1] + "!" + _ChannelAddress[2] + "!" + _ChannelAddress[3] + "!" + _ChannelAddress[4] + "!" + _ChannelAddress[5] + "!" + _ChannelAddress[6] + "!" + _ChannelAddress[7] + "!" + _ChannelAddress[8];
            }
            set
            {
                // A null value makes Split throw. The catch shows a message box and leaves the
                // previous array in place.
                try
                {
                    this._ChannelAddress = value.Split('!');
                }
                catch
                {
                    MessageBox.Show("12");
                }
            }
        }// ChannelAddress

        /// <summary>
        /// Tên thiết bị
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this._DeviceName;
            }
            set
            {
                this._DeviceName = value;
            }
        }

        /// <summary>
        /// Địa chỉ thiết bị
        /// </summary>
        public string DeviceID
        {
            get
            {
                return this._DeviceID;
            }
            set
            {
                this._DeviceID = value;
            }
        }

        /// <summary>
        /// Tên thẻ
        /// </summary>
        public string TagName
        {
            get
            {
                return this._TagName;
            }
            set
            {
                this._TagName = value;
            }
        }

        /// <summary>
        /// Địa chỉ thẻ
        /// </summary>
        public string TagAddress
        {
            get
            {
                return this._TagAddress;
            }
            set
            {
                this._TagAddress = value;
            }
        }

        /// <summary>
        /// Kiểu thẻ
        /// </summary>
        public string TagType
        {
            get
            {

                return this._TagType;
            }
            set
            {

                this._TagType = value;
            }
        }

        /// <summary>
        /// Client truy cập thẻ
        /// </summary>
        public string TagClientAccess
        {
            get
            {

                return this._TagClientAccess;
            }
            set
            {

                this._TagClientAccess = value;
            }
        }

        /// <summary>
        /// Mô tả thẻ
        /// </summary>
        public string TagDescription
        {
            get
            {

                return this._TagDescription;
            }
            set
            {

                this._TagDescription = value;
            }
        }

        // các biến thiết kế
        /// <summary>
        /// Tên thiết bị
        /// </summary>
        public string DeviceNameDesignMode
        {
            get
            {
                return this._DeviceNameDesignMode;
            }
            set
            {
                this._DeviceNameDesignMode = value;
            }
        }

        /// <summary>
        /// Địa chỉ thiết bị
        /// </summary>
        public string DeviceIDDesignMode
        {
            get
            {
                return this._DeviceIDDesignMode;
            }
            set
            {
                this._DeviceIDDesignMode = value;
            }
        }

        /// <summary>
        /// Tên thẻ
        /// </summary>
        public string TagNameDesignMode
        {
            get
            {

                return this._TagNameDesignMode;
            }
            set
            {

                this._TagNameDesignMode = value;
            }
        }

        /// <summary>
        /// Client truy cập thẻ
        /// </summary>
        public string TagClientAccessDesignMode
        {
            get
            {

                return this._TagClientAccessDesignMode;
            }
            set
            {

                this._TagClientAccessDesignMode = value;
            }
        }

        /// <summary>
        /// Địa chỉ thẻ
        /// </summary>
        public string TagAddressDesignMode
        {
            get
            {

                return this._TagAddressDesignMode;
            }
            set
            {

                this._TagAddressDesignMode = value;
            }
        }

        /// <summary>
        /// Kiểu thẻ
        /// </summary>
        public string TagTypeDesignMode
        {
            get
            {

                return this._TagTypeDesignMode;
            }
            set
            {

                this._TagTypeDesignMode = value;
            }
        }

        /// <summary>
        /// Trạng thái driver
        /// </summary>
        public ATDriver_Server.ErrorCodes Error
        {
            get
            {
                return this._Error;
            }
            set
            {
                this._Error = value;
            }
        }

        // Lấy toàn bộ dữ liệu ngày lập trình và thiết kế trong phần mềm ATDriver Server 6
        /// <summary>
        /// Lấy toàn bộ kết nối từ phần mềm ATDriver Server 6
        /// </summary>
        public System.Windows.Forms.UserControl ctlChannelAddress
        {
            get
            {
                // Each read of this property builds a new control bound to this driver, so two
                // reads return different instances.
                this._ctlChannelAddress = new ctlChannelAddress(this);
                return this._ctlChannelAddress;
            }
        }

        /// <summary>
        /// Lấy dữ liệu thiết bị từ phần mềm ATDriver Server 6
        /// </summary>
        public System.Windows.Forms.UserControl ctlDeviceDesign
        {
            get
            {
                _ctlDeviceDesign = new ctlDeviceDesign(this);

                return this._ctlDeviceDesign;
            }
        }

        /// <summary>
        /// Lấy dữ liệu thẻ từ phần mềm ATDriver Server 6
        /// </summary>
        public System.Windows.Forms.UserControl ctlTagDesign
        {
            get
            {
                this._ctlTagDesign = new ctlTagDesign(this);
                return this._ctlTagDesign;
            }
        }


        /// <summary>
        /// kết nối
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // ConnectAsync is started without waiting for it. A setup error, such as a bad channel
            // address, faults it before it returns, and Connect returns false. Otherwise this
            // returns true before the broker connection exists, and the outcome shows up later
            // through status_connect and successConnect.
            if (this.ConnectAsync().IsFaulted)
            {
                return false;
            }
            return true;

        }


        /// <summary>
        /// connect mqtt broker
        /// </summary>
        /// <returns></returns>
        public async Task ConnectAsync()
        {
            try
            {
                // Goes through the ChannelAddress getter, which rebuilds the string from the
                // current array before it is split again. Fewer than nine slots throws here and
                // faults the task.
                _ChannelAddress = ChannelAddress.Split('!');

                // A new random client id on every connect means the broker sees each connection as
                // a new client. A session kept with clean session off is therefore not resumed by
                // a later ConnectAsync.
                string clientId = Guid.NewGuid().ToString();
                Console.WriteLine(clientId);
                // Slots used: 0 server, 1 port, 2 user name, 3 password, 4 keep-alive in seconds,
                // 5 clean session as "True" or "False".
                string mqttURI = _ChannelAddress[0];
                string mqttUser = _ChannelAddress[2];
                string mqttPassword = _ChannelAddress[3];
                // Convert.ToBoolean accepts "True" or "False" in any case. Any other text, like a
                // non-numeric port or keep-alive below, throws FormatException, which faults the
                // task and makes Connect return false.
                bool clean = Convert.ToBoolean(_ChannelAddress[5]);
                int mqttPort = Convert.ToInt32(_ChannelAddress[1]);
                // With mqttSecure fixed at false, the options are always built without TLS.
                bool mqttSecure = false;
                // For example "15" becomes a 15-second TimeSpan, while a fractional value such as
                // "1.5" throws in Convert.ToInt32.
                var keepaliveperiod = TimeSpan.FromSeconds(Convert.ToInt32(_ChannelAddress[4]));

                MqttClientOptionsBuilder optionsBuilder = new MqttClientOptionsBuilder()
                   .WithClientId(clientId)
                   .WithCredentials(mqttUser, mqttPassword)
                   .WithTcpServer(mqttURI, mqttPort)
                   .WithKeepAlivePeriod(keepaliveperiod)
                   .WithCleanSession(clean);
                var options = mqttSecure
                     ? optionsBuilder
                       .WithTls()
                       .Build()
                     : optionsBuilder
                       .Build();

                // The managed client retries a dropped connection every 15 seconds by itself.
                // managedOptions is kept in the field so the disconnected handler can restart with
                // the same settings.
                managedOptions = new ManagedMqttClientOptionsBuilder()
                   .WithAutoReconnectDelay(TimeSpan.FromSeconds(15))
                   .WithClientOptions(options)
                   .Build();

                if (client == null)
                {
                    client = new MqttFactory().CreateManagedMqttClient();
                }

                // đăng ký binding topic
                for (int i = 0; i < buf_message.Count; i++)
                {
                    // Re-subscribes every topic Read registered before this ConnectAsync. The
                    // calls are not awaited, so ConnectAsync moves on before they finish.
                    client.SubscribeAsync(
                      new TopicFilterBuilder().WithTopic(buf_message[i].Topic).WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)buf_message[i].QOS).Build()
                    );
                }

                #region xử lý message nhận về từ mqtt broker

                client.UseApplicationMessageReceivedHandler(e =>
                {
                    // Runs on the client's receive thread, not the host's. The payload is decoded
                    // as UTF-8 here only to test its shape.
                    string payloadText = System.Text.Encoding.UTF8.GetString(e.ApplicationMessage.Payload);


                    CustomMqttApplicationMessage value = new CustomMqttApplicationMessage();
                    value.Topic = e.ApplicationMessage.Topic;
                    value.Payload = e.ApplicationMessage.Payload;
                    value.Timestamp = DateTime.Now;

                    // Payloads containing {"data": have the shape that format_write and
                    // format_writeString produce. Values this driver publishes are therefore not
                    // stored when the broker delivers them back on a subscribed topic.
                    if (!payloadText.Contains("{\"data\":"))
                    {
                        if (buf_message != null)
                        {
                            // Read adds to the list on the host thread, so both lock it.
                            lock (buf_message)
                            {
                                for (int i = 0; i < buf_message.Count; i++)
                                {
                                    // Only topics already in the buffer are updated. A message on
                                    // any other topic is dropped, and every entry whose topic
                                    // matches is replaced.
                                    if (buf_message[i].Topic == value.Topic)
                                    {
                                        if (payloadText != null)
                                        {
                                            value.Payload = e.ApplicationMessage.Payload;
                                            // The replacement carries the new payload and receive
                                            // time, but its QOS is the default 0. A later
                                            // ConnectAsync uses that 0 when it re-subscribes this
                                            // topic.
                                            buf_message[i] = value;
                                        }

                                    };
                                }
                            }
                        }
                    }

                });

                #endregion

                #region login thanh cong kiem tra ket noi mqtt

                client.UseConnectedHandler(e =>
                {
                    // Clearing the static flag lets Read work again for every driver instance, and
                    // successConnect lets Read start registering topics.
                    successConnect = true;
                    MQTT.status_connect = false;
                });
                #endregion

                #region disconect kiem tra ket noi mqtt

                client.UseDisconnectedHandler(e =>
                {
                    // Raising the static flag makes every instance's Read return null until the
                    // connected handler clears it.
                    MQTT.status_connect = true;

                    //kiem tra ping không có đáp trả reconnect lại client

                    Task.Delay(2000).Wait();

                    // After a blocking two-second wait on the callback thread, StartAsync is
                    // called again with the stored options. It is not awaited, so any error it
                    // raises stays in the discarded task.
                    client.StartAsync(managedOptions);
                });
                #endregion

                // Started after the handlers are set, so the first connection is not missed.
                await client.StartAsync(
                    managedOptions);
            }
            catch (Exception ex)
            {
                throw;
            }
        }// ket noi mqtt

        /// <summary>
        /// Tách chuỗi DeviceIDDesignMode theo ký tự '*'
        /// </summary>
        public void AddTopic_ToBuf()
        {
            string[] datString = this.DeviceIDDesignMode.Split('*');
        }

        public void split_value()
        {

        }

        /// <summary>
        /// ngắt kết nối
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {

            try
            {
                // Stopping is only started here and not awaited. A client that was never started
                // is left alone.
                if (client.IsStarted)
                    client.StopAsync();
                
                /// tạo trể 0.1s để thao tác ngắt kết nối kết thúc
                System.Threading.Thread.Sleep(100);
                // Returns true whenever nothing throws synchronously, whether or not the stop has
                // finished. It returns false when, for example, client is null.
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// dump driver
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// ReadBuffer từ mqtt broker
        /// </summary>
        /// <returns></returns>
        public ATDriver_Server.SendPack Read()
        {
            try
            {
                LicenseManagement.Instance.Start();

                if (flagPublish)
                {
                    // The first Read, and the first Read after a periodic publish or an exception,
                    // marks the start of the window.
                    timePublish = DateTime.Now;
                    flagPublish = false;
                }
                TimeSpan elapsed = DateTime.Now.Subtract(timePublish);
                // 300000 ms is five minutes. At that interval a counter is published to
                // HMIBellafen with QoS 2, not retained. It cycles 1 to 101 because it is reset to
                // 0 after passing 100. This runs before the connection check, so it is attempted
                // while disconnected too. Setting flagPublish restarts the window on the next
                // read.
                if (elapsed.TotalMilliseconds >= 300000)
                {
                    countPublish +=1;
                    flagPublish = true;
                    // The publish is not awaited, so a failure does not reach the catch below and
                    // Read carries on.
                    PublishAsync("HMIBellafen", countPublish.ToString(), false, 2);
                    if (countPublish > 100)
                        countPublish = 0;
                }
                    
                // xử lý khi driver bị mất kết nối tới broker trả về giá trị null khi tất cả các tag trong project
                if (status_connect==true)
                {
                    
                    // Because the flag is static, every tag on every instance gets null while the
                    // client is disconnected.
                    return null;
                }

                #region lấy giá trị bot dang chuoi vao struct cho driver connnect,
                ATDriver_Server.SendPack SP = new ATDriver_Server.SendPack();

                // The getter rebuilds the address from _ChannelAddress. If the channel was never
                // set, Read throws into the catch and returns null.
                SP.ChannelAddress = this.ChannelAddress;
                SP.DeviceID = this.DeviceID;
                SP.TagAddress = this._TagAddress;
                SP.TagType = this._TagType;
                // Lấy time out từ server
                time_out = Convert.ToInt32(_ChannelAddress[7]);

                // Lấy topic trong lần đầu đọc ghi
                string tmpTopic = SP.TagAddress.Split('.')[0];
                // tmpTopic above is the tag address up to its first '.', in the layout
                // topic.qos.retain. For example "line1/temp.1.False" gives topic "line1/temp", QoS
                // 1 and retain false, so the topic text itself cannot contain '.'.
                if (buf_message.Count == 0)
                {
                    buf_messNone = true;
                }
                #endregion

                #region đăng ký topic trong lần đầu kết nối   

                // New topics are registered only after some connection has succeeded. Before that,
                // a read only looks up what is already buffered, and an empty buffer yields SP
                // with no Value.
                if (successConnect == true)
                {
                   
                    if (buf_messNone == true)
                    {
                        // Neu so sánh tên topic của lần đọc đầu tiên
                        if (bit_subcribe == true)
                        {
                            // last_topic holds the last topic this driver subscribed here.
                            // Consecutive reads of tags that share a topic add it only once.
                            if (last_topic != tmpTopic)
                            {
                                CustomMqttApplicationMessage value = new CustomMqttApplicationMessage();
                                value.Topic = tmpTopic;
                                // These are parts 1 and 2 of the tag address: "1" gives QoS 1 and
                                // "False" gives retain false. A missing part throws
                                // IndexOutOfRangeException and Read returns null.
                                value.QOS = Convert.ToInt16(SP.TagAddress.Split('.')[1]);
                                value.Retain = Convert.ToBoolean(SP.TagAddress.Split('.')[2]);

                                // Bit kiểm tra tồn tại tên topic trong buf
                               
                                countExist = 0;
                                for (int i = 0; i < buf_message.Count; i++)
                                {
                                    if (buf_message[i].Topic == tmpTopic)
                                    {
                                        // Nếu tồn tại tên topic
                                        countExist ++;
                                    }
                                }
                                // A topic already in the buffer is neither added nor subscribed
                                // again.
                                if (countExist == 0)
                                {
                                    lock (buf_message)
                                    {
                                        buf_message.Add(value);
                                    }

                                    // Subscribing is started but not awaited. This Read and later
                                    // ones see the new entry with a null Payload until the first
                                    // message arrives.
                                    client.SubscribeAsync(
                                        new TopicFilterBuilder()
                                       .WithTopic(tmpTopic).WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)value.QOS)
                                       .Build());
                                }
                                last_topic = tmpTopic;
                            }
                        }
                    }
                }
                
                #endregion

                // Lặp qua tất cả các Message 
                for (int i = 0; i < buf_message.Count; i++)
                {
                    // Only entries matching tmpTopic are examined. For numeric types the loop
                    // keeps going after SP.Value is set, and SP is returned after the loop ends.
                    if (buf_message[i].Topic == tmpTopic)
                    {
                        // kiểm tra timeout 
                        if (DateTime.Now.Subtract(buf_message[i].Timestamp).TotalMilliseconds <= time_out)
                        {
                            // An entry added by Read has no payload until its first message.
                            // Within the time-out the read falls through and returns SP with Value
                            // unset.
                            if (buf_message[i].Payload != null)
                            {
                                // lấy topicName, tagName, tagType
                                string str = System.Text.Encoding.UTF8.GetString(buf_message[i].Payload);
                                // The value must be the second double-quoted string.
                                // {"value":"25.5"} splits on '"' into {, value, :, 25.5, } and
                                // index 3 is 25.5. A payload with fewer quotes, such as
                                // {"value":25.5}, throws here and Read returns null.
                                string push_data = str.Split('"')[3];
                                string[] format = str.Split('"');
                                string tagType = SP.TagType;


                                //  xử lý phần data nhận về đúng format của ATDriver
                                if (tagType == "String")
                                {
                                    // String tags return here, before the numeric conversion, so
                                    // any text is accepted.
                                    SP.Value = push_data;
                                    return SP;
                                }
                                // Every other type needs text that parses as a double under the
                                // current culture. "abc" throws FormatException and Read returns
                                // null.
                                double cv = Convert.ToDouble(push_data);
                                if (format.Length > 3)
                                {


                                    switch (tagType)
                                    {

                                        case "Bool":

                                            // Only 0 or 1 pass through as received. Any other
                                            // number, such as 5 or -2, is reported as "1".
                                            if (cv == 0 || cv == 1)
                                            {
                                                SP.Value = push_data;
                                            }
                                            else
                                            {
                                                SP.Value = "1";
                                            }

                                            break;
                                        case "Word": // UInt16

                                            // Clamped to 0..65535, and decimals are cut by
                                            // dropping the text after '.'. For example "70000"
                                            // gives "65535", "-4" gives "0" and "12.7" gives "12".
                                            if (cv > ushort.MaxValue)
                                            {
                                                SP.Value = ushort.MaxValue.ToString();
                                            }
                                            else if (cv < 0)
                                            {
                                                SP.Value = 0.ToString();
                                            }
                                            else
                                            {
                                                if (push_data.Contains("."))
                                                {
                                                    SP.Value = push_data.Split('.')[0];
                                                }
                                                else
                                                    SP.Value = push_data;
                                            }
                                            break;
                                        case "Short":  // Int16

                                            // Same clamping for the range -32768..32767. Inside
                                            // the range, "-3.9" becomes "-3" because the cut is
                                            // made on the text, not by rounding.
                                            if (cv > short.MaxValue)
                                            {
                                                SP.Value = short.MaxValue.ToString();
                                            }
                                            else if (cv < short.MinValue)
                                            {
                                                SP.Value = short.MinValue.ToString();
                                            }
                                            else
                                            {
                                                if (push_data.Contains("."))
                                                {
                                                    SP.Value = push_data.Split('.')[0];
                                                }
                                                else
                                                    SP.Value = push_data;
                                            }
                                            break;
                                        case "DWord":  /// UInt32
                                            // Clamped to 0..4294967295, with the same text cut for
                                            // decimals.
                                            if (cv > uint.MaxValue)
                                            {
                                                SP.Value = uint.MaxValue.ToString();
                                            }
                                            else if (cv < 0)
                                            {
                                                SP.Value = 0.ToString();
                                            }
                                            else
                                            {
                                                if (push_data.Contains("."))
                                                {
                                                    SP.Value = push_data.Split('.')[0];
                                                }
                                                else
                                                    SP.Value = push_data;
                                            }
                                            break;
                                        case "Long": //Int64

                                            // cv is a double, so only values beyond the long range
                                            // are clamped. Inside the range the received text is
                                            // passed on, minus any part after '.'.
                                            if (cv > long.MaxValue)
                                            {
                                                SP.Value = long.MaxValue.ToString();
                                            }
                                            else if (cv < long.MinValue)
                                            {
                                                SP.Value = long.MinValue.ToString();
                                            }
                                            else
                                            {
                                                if (push_data.Contains("."))
                                                {
                                                    SP.Value = push_data.Split('.')[0];
                                                }
                                                else
                                                    SP.Value = push_data;
                                            }
                                            break;
                                        case "Float":
                                            float number2;

                                            // Float and Double pass the original text on unchanged
                                            // once it parses. Text that does not parse makes Read
                                            // return null for this tag.
                                            if (float.TryParse(push_data, out number2) == true)
                                            {
                                                SP.Value = push_data;
                                            }
                                            else
                                            {
                                                return null;
                                            }

                                            break;
                                        case "Double":

                                            double number3;

                                            if (Double.TryParse(push_data, out number3) == true)
                                            {
                                                SP.Value = push_data;
                                            }
                                            else
                                            {
                                                return null;
                                            }
                                            break;
                                        case "String":
                                            SP.Value = push_data;
                                            break;

                                    }


                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            // A stale entry makes Read return null, so the host gets null instead
                            // of an old value.
                            return null;
                        }
                    }
                }


                // On reaching this point, SP.Value is unset when no entry matches the topic, when
                // the payload is still null, or when TagType is none of the listed names.
                return SP;

            }
            catch (Exception ex)
            {
                // Any exception, from a malformed address, payload or number, gives null for this
                // tag and also restarts the publish window.
                flagPublish = true;
                return null;
            }
        }

        /// <summary>
        /// Ghi tag.
        /// </summary>
        /// <param name="sb"></param>
        /// <returns></returns>
        public string Write(ATDriver_Server.SendPack sb)
        {
            try
            {
                string DeviceID = sb.DeviceID;
                // Same topic.qos.retain layout as in Read.
                string tmpTopic = sb.TagAddress.Split('.')[0];
                // Uses the same parts as Read: "line1/set.2.True" publishes to "line1/set" with
                // QoS 2 and retain on. A missing part throws and Write returns "Wrong".
                int qos = Convert.ToInt16(sb.TagAddress.Split('.')[1]);
                bool retain = Convert.ToBoolean(sb.TagAddress.Split('.')[2]);

                switch (sb.TagType)
                {
                    
                    case "Bool":
                        
                        // Bool accepts only the exact text "0" or "1", so "true" or "1.0" is
                        // rejected.
                        if (sb.Value== "0" || sb.Value == "1")
                        {
                            // Publishes are never awaited here. "Good" means the value passed
                            // validation and the publish was started, not that the broker received
                            // it.
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                    case "Word":
                      
                        // Integer types use TryParse with no decimals allowed, so "12.5" for a
                        // Word returns "Wrong". Values outside the type's range, such as 70000,
                        // are rejected rather than clamped.
                        if (ushort.TryParse(sb.Value, out ushort number))
                        {
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                        
                    case "Short":
                        if (short.TryParse(sb.Value, out short number1))
                        {
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                    case "DWord":
                        if (uint.TryParse(sb.Value, out uint number2))
                        {
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                    case "Long":
                        if (Int64.TryParse(sb.Value, out Int64 number3))
                        {
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                    case "Float":
                        if (float.TryParse(sb.Value, out float number4))
                        {
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                    case "Double":
                        if (Double.TryParse(sb.Value, out double number5))
                        {
                            PublishAsync(tmpTopic, this.format_write(sb.Value), retain, qos);
                            return "Good";
                        }
                        return "Wrong";
                    case "String":
                        // String values are published without any check, wrapped in quotes by
                        // format_writeString.
                        PublishAsync(tmpTopic, format_writeString(sb.Value), retain, qos);
                        return "Good";
                    // An unlisted tag type publishes nothing but still reports "Good".
                    default:
                        return "Good";
                }
            }
            catch
            {
                return "Wrong";
            }
            
        }

        /// <summary>
        /// khai báo hàm ghi Async topic =>> mqtt borker
        /// </summary>
        public async Task PublishAsync(string topic, string payload, bool retainFlag, int qos)
        {
            
            // Builds one message from the given topic, text payload, retain flag and QoS cast from
            // the int, and hands it to the managed client. Callers in this class do not await the
            // returned task.
            await client.PublishAsync(
              new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(payload).WithQualityOfServiceLevel((MQTTnet.Protocol.MqttQualityOfServiceLevel)qos).WithRetainFlag(retainFlag)

                 .Build());


        }

        /// <summary>
        /// format message khi ghi
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public string format_write(string parameter)
        {
            // The value is inserted as raw JSON text: "12" gives {"data": { "value" : 12}}. This
            // is the shape the receive handler skips.
            string value = "{" + "\"" + "data" + "\"" + ": " + "{ \"value\" : " + parameter + "}" + "}";
            return value;
        }

        /// <summary>
        ///  format khi ghi vao Message
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public string format_writeString(string parameter)
        {
            // Works like format_write but puts quotes around the value: "abc" gives {"data": {
            // "value" : "abc"}}.
            string value = "{" + "\"" + "data" + "\"" + ": " + "{ \"value\" : " + "\"" + parameter + "\"" + "}" + "}";
            return value;
        }

        public void GetValue()
        {

        }
    }
}
