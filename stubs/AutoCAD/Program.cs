// AutoCAD's plain stand-in. AutoCAD is the host of AcSettingSync: it starts the program with
// "/hwnd <its window> /config <file>" and sends its requests as window messages to the program's
// communication window; the program answers with notifications to AutoCAD's window. This console
// program does the same in one process and thread: it creates its window (printing each message
// that reaches it), sets the program's command line, runs AcSettingSync.exe, and on each tick of
// its timer sends the next command given on its own command line and prints the result, so that
// the program's idle processing runs between requests as it does between AutoCAD's. After the
// last command it sends WM_CLOSE.
//
//   AutoCAD.exe [--config <file>] <command> [<argument>] ...

namespace AutoCAD
{
    internal static unsafe class Program
    {
        private const uint WM_CLOSE = 16u;
        private const uint WM_TIMER = 275u;
        private const uint Tick = 100u;

        private delegate int WindowProcedure(System.IntPtr hWnd, uint message, uint wParam, int lParam);

        // The commands: the message each one sends and its argument (' ' none, '?' an optional
        // setting id, 's' a text, 'n' a number).
        private static readonly System.Collections.Generic.Dictionary<string, (uint Message, char Argument)> Commands = new System.Collections.Generic.Dictionary<string, (uint, char)>
        {
            ["upload"] = (1200u, '?'), ["download"] = (1201u, '?'), ["sync"] = (1202u, ' '), ["reset"] = (1203u, 's'),
            ["remove"] = (1204u, 's'), ["cancel"] = (1205u, ' '), ["shutdown"] = (1206u, ' '), ["has-config"] = (1207u, ' '),
            ["modifier"] = (1208u, 's'), ["interval"] = (1209u, 'n'), ["pending"] = (1210u, 's'), ["register"] = (1211u, 's'),
            ["unregister"] = (1212u, 's'), ["synced"] = (1213u, 's'), ["start"] = (1214u, ' '), ["stop"] = (1215u, ' '),
            ["restart"] = (1216u, ' '), ["initialized"] = (1217u, ' '), ["logged-in"] = (1218u, ' '), ["syncing"] = (1219u, ' '),
            ["online"] = (1220u, ' '), ["login"] = (1221u, ' '), ["logout"] = (1222u, ' '), ["user"] = (1223u, 's'),
            ["add-pending"] = (1224u, 's'), ["remove-pending"] = (1225u, 's'),
        };

        private static readonly System.Collections.Generic.Dictionary<uint, string> Notifications = new System.Collections.Generic.Dictionary<uint, string>
        {
            [1172u] = "setting id", [1174u] = "upload", [1175u] = "sync", [1176u] = "refresh", [1177u] = "update",
            [1178u] = "download", [1179u] = "status", [1181u] = "login changed",
        };

        private static readonly WindowProcedure Procedure = HostWindowProcedure;
        private static System.Collections.Generic.Queue<(string Word, uint Message, string Argument)> requests;
        private static System.IO.TextWriter output;

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern System.IntPtr CreateWindowW(char* className, System.IntPtr procedure, void* window);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern System.IntPtr FindWindowW(char* className, char* windowName);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern int DestroyWindow(System.IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern int SendMessageW(System.IntPtr hWnd, uint message, uint wParam, int lParam);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern uint SetTimer(System.IntPtr hWnd, uint id, uint elapse, void* procedure);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern void SetCommandLineW(char* commandLine);

        [System.Runtime.InteropServices.DllImport("unmangled_dll", EntryPoint = "StringAssignText")]
        private static extern int* StringAssign(int* text, char* value);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern char* StringGetString(int* text);

        [System.Runtime.InteropServices.DllImport("unmangled_dll")]
        private static extern void StringDestruct(int* text);

        private static int Main(string[] args)
        {
            string config = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "AcSettingSync.xml");
            int first = 0;
            if (args.Length > 1 && args[0] == "--config")
            {
                config = args[1];
                first = 2;
            }
            return Run(config, new System.ArraySegment<string>(args, first, args.Length - first), System.Console.Out);
        }

        /// <summary>Starts AcSettingSync with the configuration file and sends it the commands;
        /// returns the program's exit code.</summary>
        internal static int Run(string config, System.Collections.Generic.IList<string> words, System.IO.TextWriter writer)
        {
            output = writer;
            requests = Parse(words);
            System.IntPtr window;
            fixed (char* className = "AutoCAD")
            {
                window = CreateWindowW(className, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(Procedure), null);
            }
            fixed (char* commandLine = "AcSettingSync.exe /hwnd " + window + " /config " + System.IO.Path.GetFullPath(config))
            {
                SetCommandLineW(commandLine);
            }
            SetTimer(window, 1u, Tick, null);
            try
            {
                return System.AppDomain.CurrentDomain.ExecuteAssembly(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "AcSettingSync.exe"));
            }
            finally
            {
                DestroyWindow(window);
            }
        }

        private static System.Collections.Generic.Queue<(string, uint, string)> Parse(System.Collections.Generic.IList<string> words)
        {
            var parsed = new System.Collections.Generic.Queue<(string, uint, string)>();
            for (int index = 0; index < words.Count; index++)
            {
                string word = words[index];
                if (!Commands.TryGetValue(word, out var command))
                {
                    output.WriteLine("unknown command: " + word);
                    continue;
                }
                string argument = null;
                bool hasNext = index + 1 < words.Count && !Commands.ContainsKey(words[index + 1]) && (command.Argument != 'n' || int.TryParse(words[index + 1], out _));
                if (command.Argument != ' ' && hasNext)
                {
                    argument = words[++index];
                }
                else if (command.Argument == 's' || command.Argument == 'n')
                {
                    output.WriteLine("missing argument: " + word);
                    continue;
                }
                parsed.Enqueue((word, command.Message, argument));
            }
            return parsed;
        }

        private static int HostWindowProcedure(System.IntPtr hWnd, uint message, uint wParam, int lParam)
        {
            if (message == WM_TIMER)
            {
                System.IntPtr communicationWindow;
                fixed (char* className = "CDataSyncCommWnd")
                {
                    communicationWindow = FindWindowW(className, null);
                }
                if (communicationWindow == System.IntPtr.Zero)
                {
                    return 0;
                }
                if (requests.Count == 0)
                {
                    SendMessageW(communicationWindow, WM_CLOSE, 0u, 0);
                    return 0;
                }
                var (word, request, argument) = requests.Dequeue();
                output.WriteLine("> " + word + (argument != null ? " " + argument : "") + ": " + Send(communicationWindow, request, argument));
                return 0;
            }
            string text = message == 1172u ? "\"" + new string(StringGetString(&lParam)) + "\"" : lParam.ToString();
            output.WriteLine("< " + message + (Notifications.TryGetValue(message, out string name) ? " (" + name + ")" : "") + " " + wParam + " " + text);
            return 0;
        }

        private static int Send(System.IntPtr window, uint message, string argument)
        {
            if (message == 1209u)
            {
                return SendMessageW(window, message, 0u, int.Parse(argument));
            }
            int text = 0;
            try
            {
                if (argument != null)
                {
                    fixed (char* value = argument)
                    {
                        StringAssign(&text, value);
                    }
                }
                return SendMessageW(window, message, 0u, text);
            }
            finally
            {
                StringDestruct(&text);
            }
        }
    }
}
