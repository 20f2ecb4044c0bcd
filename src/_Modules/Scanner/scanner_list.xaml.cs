using Connection_Scanner_V3.Classes;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Connection_Scanner_V3._Modules.Scanner
{
    /// <summary>
    /// Interaction logic for Scanner_List.xaml
    /// </summary>
    public partial class Scanner_List : UserControl
    {
        /// <summary>
        /// Builds the scan list control. About navigates back to the single shared instance held in
        /// Scanner_Class.RootScanner.
        /// </summary>
        public Scanner_List()
        {
            InitializeComponent();
        }

        private void Clear_Grid(object sender, RoutedEventArgs e)
        {
            // The shared list is emptied first, so a later load starts from no rows.
            Scanner_Class.CA_ScanList.Clear();
            // An empty string has no characters, so the grid is left bound to a source with zero
            // rows.
            Scan_List_Datagrid.ItemsSource = "";
        }

        /// <summary>
        /// Clipboard rows are appended to the rows already loaded. They do not replace them.
        /// </summary>
        private void Import_From_Clipboard(object sender, RoutedEventArgs e)
        {
            // Check if the clip board as text.
            if (Clipboard.ContainsText())
            {
                // Load the text into the grid.
                LoadStringToGrid(Clipboard.GetText());
            }
        }

        private void Load_File(object sender, RoutedEventArgs e)
        {
            // Prompt for a file to load.
            OpenFileDialog Dialog = new OpenFileDialog();

            // Set the initial directory.
            FileInfo FI = new FileInfo(Environment.ProcessPath != null ? Environment.ProcessPath : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            // DirectoryName drops the last path segment, so the dialog opens in the folder of the
            // running executable.
            Dialog.InitialDirectory = FI.DirectoryName;

            // Show the open file dialog
            Dialog.ShowDialog();

            // Make sure the file name is not empty.
            if (Dialog.FileName == "")
            {
                // A cancelled dialog leaves FileName empty.
                return;
            }

            // Check if the file is valid and does exist.
            if (!System.IO.File.Exists(Dialog.FileName))
            {
                return;
            }

            // Load the file into the grid.
            LoadStringToGrid(System.IO.File.ReadAllText(Dialog.FileName));
        }

        /// <summary>
        /// Copies every row, with a header line, in the grid's tab-separated clipboard form. All
        /// rows stay selected afterwards.
        /// </summary>
        private void Export_Clipboard(object sender, RoutedEventArgs e)
        {
            // Select all items in the grid
            Scan_List_Datagrid.SelectAll();

            // Configure the clipboard mode.
            Scan_List_Datagrid.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;

            // Copy the selected items
            ApplicationCommands.Copy.Execute(null, Scan_List_Datagrid);
        }

        private void LoadStringToGrid(string LoadString)
        {
            // Rows added before an exception stay in the list, and the grid is still rebound
            // below.
            try
            {
                string[] CA_Split;
                // Lines end at CRLF or at a bare line feed, and empty lines are skipped.
                foreach (string Scan_Item in LoadString.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    CA_Split = Scan_Item.Split('\t');

                    // A line with only options has one field, so its type stays empty.
                    switch (CA_Split.Length)
                    {
                        case 1:
                            Scanner_Class Scan_Item_Class = new Scanner_Class();
                            Scan_Item_Class.Scan_Options = CA_Split[0];

                            Scanner_Class.CA_ScanList.Add(Scan_Item_Class);
                            break;
                        case 2:
                            Scan_Item_Class = new Scanner_Class();
                            Scan_Item_Class.Scan_Options = CA_Split[0];
                            Scan_Item_Class.Scan_Type = CA_Split[1];

                            Scanner_Class.CA_ScanList.Add(Scan_Item_Class);
                            break;
                        case 3:
                            Scan_Item_Class = new Scanner_Class();
                            Scan_Item_Class.Scan_DisplayName = CA_Split[0];
                            Scan_Item_Class.Scan_Options = CA_Split[1];
                            Scan_Item_Class.Scan_Type = CA_Split[2];

                            Scanner_Class.CA_ScanList.Add(Scan_Item_Class);
                            break;
                        // Lines with four or more fields are skipped.
                        default:
                            break;
                    }
                }
            }
            catch (Exception)
            {

            }

            // Reseting the itemsource will allow the grid to update.
            Scan_List_Datagrid.ItemsSource = null;
            Scan_List_Datagrid.ItemsSource = Scanner_Class.CA_ScanList;
        }

        /// <summary>
        /// Regenerates the rows from the bound list, showing the current values of every item.
        /// </summary>
        private void Refresh_Grid(object sender, RoutedEventArgs e)
        {
            Scan_List_Datagrid.Items.Refresh();
        }

        /// <summary>
        /// Queues one pool work item per row and returns at once. Scans finish in any order.
        /// </summary>
        private void Run_Scans_Threading_Setup(object sender, RoutedEventArgs e)
        {
            // Results from the last run are cleared first so no stale values remain beside new
            // ones.
            Clean_Scans();

            // Setup and process each item in the list.
            foreach (Scanner_Class ItemClass in Scanner_Class.CA_ScanList)
            {
                ItemClass.Worker_Status = "Starting worker threads.";
                // The row is passed as the state object, and Run_Scan casts it back.
                ThreadPool.QueueUserWorkItem(Run_Scan, ItemClass);
            }
        }

        /// <summary>
        /// Clears the results from the last run.
        /// </summary>
        private void Clean_Scans()
        {
            foreach (Scanner_Class ItemClass in Scanner_Class.CA_ScanList)
            {
                ItemClass.Scan_Result = "";
                ItemClass.Worker_Status = "";
                ItemClass.Worker_Process = "";
            }
        }

        /// <summary>
        /// The process that is managed by the worker thread.
        /// </summary>
        /// <param name="ScanListItemObject"></param>
        private void Run_Scan(object? ScanListItemObject)
        {
            // Sometimes the casting goes off.
            if (ScanListItemObject == null) { return; }

            // Scan list item class.
            Scanner_Class Worker_Scanner_Class = (Scanner_Class)ScanListItemObject;
            // Records which pool thread ran this row so it shows in the grid.
            Worker_Scanner_Class.Worker_Process = "Thread ID: " + Thread.CurrentThread.ManagedThreadId;
            Worker_Scanner_Class.Worker_Status = "Worker thread assigned.";

            // Types are matched case-sensitively, so "ping" falls through to the default branch.
            switch (Worker_Scanner_Class.Scan_Type)
            {
                case "URI":
                    Worker_Scanner_Class.Worker_Status = "Running URI Module.";
                    Worker_Scanner_Class.Scan_Result = "URI: " + TestURIConnectivity(Worker_Scanner_Class.Scan_Options);
                    Worker_Scanner_Class.Worker_Status = "URI Module Complete.";
                    break;
                case "PING":
                    Worker_Scanner_Class.Worker_Status = "Running Ping Module.";
                    // "-n 4" sends four echo requests. The target is passed as one argument, so
                    // spaces stay inside it.
                    Get_ProcessOutput("ping", new[] { Worker_Scanner_Class.Scan_Options ?? "", "-n", "4" }, ref Worker_Scanner_Class);
                    // Get_ProcessOutput has already written the raw output into Scan_Result, which
                    // is parsed here in place.
                    Worker_Scanner_Class.Scan_Result = Parse_Ping(Worker_Scanner_Class.Scan_Result);
                    Worker_Scanner_Class.Worker_Status = "Ping Module Finished.";
                    break;
                case "TRACERT":
                    Worker_Scanner_Class.Worker_Status = "Running Tracert Module.";
                    // "-w 1" waits one millisecond per reply, and "-d" skips name lookup for each
                    // hop.
                    Get_ProcessOutput("tracert", new[] { "-w", "1", "-d", Worker_Scanner_Class.Scan_Options ?? "" }, ref Worker_Scanner_Class);
                    Worker_Scanner_Class.Worker_Status = "Tracert Module Finished.";
                    break;
                case "TELNET":
                    Worker_Scanner_Class.Worker_Status = "Running Telnet Module.";
                    // Options take the form "host:port". For example, "example.com:443" gives host
                    // "example.com" and port "443". Options with no colon give an empty port.
                    string? Scan_Options_IP = Worker_Scanner_Class.Scan_Options?.Split(":")[0];
                    string? Scan_Options_Port = Worker_Scanner_Class.Scan_Options?.Split(":").ElementAtOrDefault(1);
                    // Both parts are wrapped as PowerShell literals, so characters in the options
                    // are read as text, not as script.
                    Get_ProcessOutput("powershell.exe", new[] { "-Command", "Test-NetConnection -ComputerName " + Quote_PowershellLiteral(Scan_Options_IP ?? "") + " -Port " + Quote_PowershellLiteral(Scan_Options_Port ?? "") }, ref Worker_Scanner_Class);
                    Worker_Scanner_Class.Scan_Result = Parse_Telnet(Worker_Scanner_Class.Scan_Result);
                    Worker_Scanner_Class.Worker_Status = "Telnet Module Finished.";
                    break;
                case "COMMAND":
                    Worker_Scanner_Class.Worker_Status = "Running Command Module.";
                    // The options go to cmd /C exactly as written.
                    Get_CommandLineOutput(Worker_Scanner_Class.Scan_Options ?? "", ref Worker_Scanner_Class);
                    Worker_Scanner_Class.Worker_Status = "Command Module Finished.";
                    break;
                case "PSCOMMAND":
                    Worker_Scanner_Class.Worker_Status = "Running PS Command Module.";
                    // The options are run as a PowerShell script exactly as written.
                    Get_PowershellOutput(Worker_Scanner_Class.Scan_Options ?? "", ref Worker_Scanner_Class);
                    Worker_Scanner_Class.Worker_Status = "PS Command Module Finished.";
                    break;
                default:
                    Worker_Scanner_Class.Worker_Status = "Test Not Found. " + Worker_Scanner_Class.Scan_Type;
                    Worker_Scanner_Class.Scan_Result = "Failed!";
                    break;
            }
        }

        /// <summary>
        /// Starts a process for command line commands.
        /// </summary>
        /// <param name="CV_Args"></param>
        public void Get_CommandLineOutput(string CV_Args, ref Scanner_Class SC_Item)
        {
            // cmd /C exits after the command, which closes the output stream and ends the read
            // loop.
            ProcessStartInfo StartInformation = new ProcessStartInfo("cmd", "/C " + CV_Args);
            StartInformation.RedirectStandardOutput = true;
            StartInformation.UseShellExecute = false;
            StartInformation.CreateNoWindow = true;

            // Create a new process
            Process RunningProcess = new Process();
            RunningProcess.StartInfo = StartInformation;

            // Start the process
            RunningProcess.Start();

            // Read the output of the process.
            StreamReader? StreamCommandOutput = RunningProcess.StandardOutput;

            // The result is reset before lines are appended. Each appended line raises a change
            // event. Only standard output is read, and error output is not collected.
            SC_Item.Scan_Result = "";
            while (!StreamCommandOutput.EndOfStream)
            {
                SC_Item.Scan_Result += StreamCommandOutput.ReadLine() + Environment.NewLine;
            }

            // Destroy the process
            RunningProcess.Close();
        }

        /// <summary>
        /// Starts a program directly with a list of arguments and reads its output.
        /// </summary>
        private void Get_ProcessOutput(string FileName, string[] Arguments, ref Scanner_Class SC_Item)
        {
            // Each array element becomes its own argument, quoted as needed, so a value with
            // spaces is not split.
            ProcessStartInfo StartInformation = new ProcessStartInfo(FileName, Arguments);
            StartInformation.RedirectStandardOutput = true;
            StartInformation.UseShellExecute = false;
            StartInformation.CreateNoWindow = true;

            Process RunningProcess = new Process();
            RunningProcess.StartInfo = StartInformation;
            RunningProcess.Start();

            StreamReader? StreamCommandOutput = RunningProcess.StandardOutput;

            SC_Item.Scan_Result = "";
            while (!StreamCommandOutput.EndOfStream)
            {
                SC_Item.Scan_Result += StreamCommandOutput.ReadLine() + Environment.NewLine;
            }

            RunningProcess.Close();
        }

        /// <summary>
        /// Wraps a value in a single-quoted PowerShell string literal.
        /// </summary>
        private static string Quote_PowershellLiteral(string Value)
        {
            // PowerShell treats the ASCII apostrophe and the typographic single quotes as string
            // delimiters. Doubling each one keeps it literal, so O'Hara becomes 'O''Hara'.
            System.Text.StringBuilder Builder = new System.Text.StringBuilder("'");
            foreach (char C in Value)
            {
                Builder.Append(C);
                if ("'\u2018\u2019\u201A\u201B".IndexOf(C) >= 0) { Builder.Append(C); }
            }
            return Builder.Append('\'').ToString();
        }

        /// <summary>
        /// Starts a process for powershell commands.
        /// </summary>
        /// <param name="CV_Args"></param>
        public void Get_PowershellOutput(string CV_Args, ref Scanner_Class SC_Item)
        {
            // Everything after -Command is run as the script.
            ProcessStartInfo StartInformation = new ProcessStartInfo("powershell.exe", "-Command " + CV_Args);
            StartInformation.RedirectStandardOutput = true;
            StartInformation.UseShellExecute = false;
            StartInformation.CreateNoWindow = true;

            // Create a new process
            Process RunningProcess = new Process();
            RunningProcess.StartInfo = StartInformation;

            // Start the process
            RunningProcess.Start();

            // Read the output of the process.
            StreamReader? StreamCommandOutput = RunningProcess.StandardOutput;

            SC_Item.Scan_Result = "";
            while (!StreamCommandOutput.EndOfStream)
            {
                SC_Item.Scan_Result += StreamCommandOutput.ReadLine() + Environment.NewLine;
            }

            // Destroy the process
            RunningProcess.Close();
        }

        /// <summary>
        /// Parses the ping results into the address and the loss.
        /// </summary>
        /// <param name="PingString"></param>
        /// <returns></returns>
        public string Parse_Ping(string PingString)
        {
            string SP_Address = "";
            string SP_Loss = "";

            // Output without the statistics block, such as for a host that cannot be found, is
            // kept as it is.
            if (PingString.IndexOf("Ping statistics for") < 0) { return PingString; }

            // The address ends at the colon that ends its line, so an IPv6 address such as ::1 is
            // kept whole.
            SP_Address = PingString.Substring(PingString.IndexOf("Ping statistics for") + 20);
            SP_Address = SP_Address.Substring(0, SP_Address.IndexOf(":" + Environment.NewLine));

            SP_Loss = PingString.Substring(PingString.IndexOf("Lost = ") + 7);
            SP_Loss = SP_Loss.Substring(SP_Loss.IndexOf("(") + 1);
            SP_Loss = SP_Loss.Substring(0, SP_Loss.IndexOf(")"));

            return SP_Address + " | " + SP_Loss;
        }

        /// <summary>
        /// Parses the Test-NetConnection results into a single line.
        /// </summary>
        /// <param name="scan_Result"></param>
        /// <returns></returns>
        private string Parse_Telnet(string scan_Result)
        {
            string result = "";

            // Empty output gives an empty result.
            if (scan_Result == null || scan_Result == "")
            {
                return result;
            }

            // Keeps only the TcpTestSucceeded line. Spaces are removed and the colon is re-padded,
            // so "TcpTestSucceeded       : True" becomes "TcpTestSucceeded : True". Output without
            // that line, such as for a host that cannot be resolved, is kept as it is.
            if (scan_Result.IndexOf("TcpTestSucceeded") < 0) { return scan_Result; }
            result = scan_Result.Substring(scan_Result.IndexOf("TcpTestSucceeded"));
            result = result.Substring(0, result.IndexOf(Environment.NewLine));
            result = result.Replace(" ", "");
            result = result.Replace(":", " : ");
            return result;
        }

        /// <summary>
        /// Requests the URI and returns the response status.
        /// </summary>
        /// <param name="URI"></param>
        /// <returns></returns>
        public string TestURIConnectivity(string URI)
        {
            string result = "Failed Scan";

            try
            {
                // GetResponse throws for error statuses such as 404, so those rows show the
                // exception message, not a status.
                // The response is disposed when the block ends, which frees its connection.
                using HttpWebResponse response = (HttpWebResponse)WebRequest.Create(URI).GetResponse();
                result = response.StatusCode.ToString() + " | " + response.StatusDescription;
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed address, a failed lookup or an error status,
                // becomes the message text.
                result = ex.Message;
            }

            return result;
        }
    }
}
