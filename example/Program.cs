// Example host: does the SCADA host's part for the driver, one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ATDriver_Server;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            IATDriver driver = new MQTT.MQTT();
            // tag name -> { address, type }
            Dictionary<string, string[]> tags = new Dictionary<string, string[]>();
            Console.WriteLine("MQTT driver (" + driver.ATDriverType + ")");
            string line;
            // The loop runs until standard input ends or a trimmed line equals "quit"; either way
            // it then reaches Disconnect.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // The line splits into at most three pieces, so a write value keeps its spaces:
                // "write t1 on now" gives "write", "t1" and "on now".
                string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                string command = w.Length > 0 ? w[0] : "";
                // This is null for a name never defined with tag, so read or write on that name
                // falls through to the usage line.
                string[] tag = w.Length > 1 && tags.ContainsKey(w[1]) ? tags[w[1]] : null;
                if (command == "channel" && w.Length == 1)
                {
                    Show(driver.ctlChannelAddress);
                }
                else if (command == "device" && w.Length == 2)
                {
                    // The name is set before the panel opens. After Show returns, the runtime name
                    // and ID are copied from the design-mode values, so the ID is whatever
                    // DeviceIDDesignMode holds when the panel closes.
                    driver.DeviceNameDesignMode = w[1];
                    Show(driver.ctlDeviceDesign);
                    driver.DeviceName = driver.DeviceNameDesignMode;
                    driver.DeviceID = driver.DeviceIDDesignMode;
                }
                else if (command == "tag" && w.Length == 3)
                {
                    driver.TagNameDesignMode = w[1];
                    driver.TagTypeDesignMode = w[2];
                    Show(driver.ctlTagDesign);
                    // The address is read back after the panel closes, for example
                    // "plant/temp.1.False". Defining the same name again replaces its entry.
                    tags[w[1]] = new[] { driver.TagAddressDesignMode, w[2] };
                }
                else if (command == "read" && w.Length == 2 && tag != null)
                {
                    // Read takes no arguments, so the runtime tag properties set here are its only
                    // input.
                    driver.TagName = w[1];
                    driver.TagAddress = tag[0];
                    driver.TagType = tag[1];
                    SendPack sp = driver.Read();
                    Console.WriteLine(w[1] + " = " + (sp == null ? "null" : sp.Value));
                }
                else if (command == "write" && w.Length == 3 && tag != null)
                {
                    // Write gets all its input from the SendPack, with the device ID taken from
                    // the last device command. Its string result is printed as it is.
                    Console.WriteLine(driver.Write(new SendPack { DeviceID = driver.DeviceID, TagAddress = tag[0], TagType = tag[1], Value = w[2] }));
                }
                else
                {
                    Console.WriteLine("usage: channel | device NAME | tag NAME TYPE | read NAME | write NAME VALUE | quit");
                }
            }
            driver.Disconnect();
        }

        // Shows a driver panel in a window until the panel closes it.
        static void Show(UserControl panel)
        {
            // Application.Run blocks in a message loop until the form closes. The panels end that
            // loop by disposing their Parent, which is this form.
            Form form = new Form();
            form.ClientSize = panel.Size;
            form.Controls.Add(panel);
            Application.Run(form);
        }
    }
}
