/*
 * Holds one row of the scan list as six string properties, each starting empty, and raises
 * PropertyChanged whenever a setter stores a new value so bound grid cells refresh. The loader in
 * Scanner_List fills Scan_DisplayName, Scan_Options and Scan_Type from tab-separated lines.
 * Run_Scan then writes Scan_Result, Worker_Status and Worker_Process from thread-pool threads. The
 * static CA_ScanList is the one list shared by the loader, the grid and the workers, and
 * RootScanner is the Scanner_List page that the About page navigates back to.
 */
using Connection_Scanner_V3._Modules.Scanner;
using System.Collections.Generic;
using System.Windows;

namespace Connection_Scanner_V3.Classes
{
    public class Scanner_Class : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        private string scan_DisplayName = "";
        public string Scan_DisplayName
        {
            get { return scan_DisplayName; }
            set
            {
                // Assigning the same string raises no event, so Clean_Scans setting "" on a row
                // whose result is already empty notifies nothing.
                if (scan_DisplayName != value)
                {
                    scan_DisplayName = value;
                    // The name passed must match the property name exactly, or bound cells will
                    // not refresh, so renaming a property means renaming this literal too.
                    OnPropertyChanged("Scan_DisplayName");
                }
            }
        }

        private string scan_Options = "";
        public string Scan_Options
        {
            get { return scan_Options; }
            set
            {
                if (scan_Options != value)
                {
                    scan_Options = value;
                    OnPropertyChanged("Scan_Options");
                }
            }
        }

        private string scan_Type = "";
        public string Scan_Type
        {
            get { return scan_Type; }
            set
            {
                if (scan_Type != value)
                {
                    scan_Type = value;
                    OnPropertyChanged("Scan_Type");
                }
            }
        }

        private string scan_Result = "";
        public string Scan_Result
        {
            get { return scan_Result; }
            set
            {
                if (scan_Result != value)
                {
                    scan_Result = value;
                    OnPropertyChanged("Scan_Result");
                }
            }
        }

        private string worker_Status = "";
        public string Worker_Status
        {
            get { return worker_Status; }
            set
            {
                if (worker_Status != value)
                {
                    worker_Status = value;
                    OnPropertyChanged("Worker_Status");
                }
            }
        }

        private string worker_Process = "";
        public string Worker_Process
        {
            get { return worker_Process; }
            set
            {
                if (worker_Process != value)
                {
                    worker_Process = value;
                    OnPropertyChanged("Worker_Process");
                }
            }
        }

        // NOTIFY

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string name)
        {
            // With no subscribers nothing is raised. Handlers run on the caller's thread, which
            // for Run_Scan is a thread-pool thread.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        // END NOTIFY

        // Address Scanner List modules
        public static Scanner_List RootScanner = new Scanner_List();

        // Scanner Item List
        public static List<Scanner_Class> CA_ScanList = new List<Scanner_Class>();
    }
}
