/*
 * Turns ASCII text in a small command protocol into command objects, and builds reply and error
 * text for it. The first construction finds every concrete IEasyCommand type through
 * AssemblyHelper, creates one instance of each and keeps them in a static list shared by all
 * instances. It then builds a static help text from their Description attributes and from the
 * EasyCodes members. GetCommands decodes a byte buffer and splits it on "|" and CRLF, then passes
 * each piece to GetCommand. GetCommand reads the action from the marker characters, splits off the
 * value and parameters, and clones the registered command whose Name matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Text;
using System.IO.Ports;
using System.Linq;

using GalvoRo.Helpers.Assembly;

namespace GalvoRo.Protocols.Easy
{
    public class Easy
    {
        /// <summary>
        /// Stays empty until the first Easy is constructed, so Help returns an empty string before
        /// that.
        /// </summary>
        private static string easyHelp = string.Empty;
        /// <summary>
        /// Null means no scan has run yet. Initialize assigns the list before scanning, so a scan
        /// that fails or finds nothing leaves an empty or partial list and is never retried.
        /// </summary>
        private static List<IEasyCommand> commands = null;

        /// <summary>
        /// These markers are both the request syntax and the separators that GetCommand and
        /// GetReplyCommand split on.
        /// </summary>
        public const string kSubscribe = "+";
        public const string kUnsubscribe = "-";
        public const string kGetting = "?";
        public const string kSetting = "=";
        public const string kMultiple = "|";
        public const string kParms = " ";
        /// <summary>
        /// Filled with the numeric code and the upper-cased command name from GetReplyCommand.
        /// </summary>
        private const string kErrorMessage = "ERR {0} [{1}]";
        private const string kReplyMessage = "{0}={1}";

        public static string NewLine
        {
            get { return "\r\n"; }
        }
        public static string Help
        {
            get
            {
                return easyHelp;
            }
        }

        /// <summary>
        /// Instance property over the static list, so every Easy object sees the same registered
        /// commands.
        /// </summary>
        public IEnumerable<IEasyCommand> Commands
        {
            get
            {
                return Easy.commands;
            }
        }

        /// <summary>
        /// Only the first construction scans assemblies; later constructions return at the null
        /// check in Initialize.
        /// </summary>
        public Easy()
        {
            Initialize();
        }

        /// <summary>
        /// Needs a public parameterless constructor. Any exception, or a type that does not yield
        /// an IEasyCommand, gives null, and the caller skips that type.
        /// </summary>
        private static IEasyCommand CreateEasyCommand(Type t)
        {
            IEasyCommand easyCommand = null;
            try
            {
                if (t == null)
                    return easyCommand;

                easyCommand = Activator.CreateInstance(t) as IEasyCommand;
            }
            catch
            {
                easyCommand = null;
            }
            return easyCommand;
        }

        /// <summary>
        /// Rebuilds the whole help text from a fixed header, then one line per registered command,
        /// then the code list. Commands whose class has no Description attribute are left out.
        /// </summary>
        private static void CreateHelp()
        {
            easyHelp = "EASY PROTOCOL" + NewLine;
            easyHelp += NewLine;
            easyHelp += "?" + " " + "GET" + NewLine;
            easyHelp += "=" + " " + "SET" + "{value}" + NewLine;
            easyHelp += "+" + " " + "SUBSCRIBE" + NewLine;
            easyHelp += "-" + " " + "UNSUBSCRIBE" + NewLine;
            easyHelp += "|" + " " + "CONCAT" + NewLine;
            easyHelp += NewLine;
            if (Easy.commands != null)
            {
                for (int i = 0; i < Easy.commands.Count; i++)
                {
                    IEasyCommand command = Easy.commands[i];
                    if (command == null)
                        continue;

                    DescriptionAttribute att = command.GetType().GetCustomAttribute(typeof(DescriptionAttribute), false) as DescriptionAttribute;
                    if (att == null)
                        continue;

                    easyHelp += att.Description + NewLine;

                    att = null;
                    command = null;
                }
            }
            easyHelp += NewLine;
            easyHelp += "CODES" + NewLine;
            easyHelp += NewLine;
            easyHelp += GetEasyCodesHelp();
        }

        /// <summary>
        /// If AssemblyHelper returns null, the method returns before CreateHelp, so Help stays
        /// empty. Exceptions during the scan are swallowed, and the help is still built from
        /// whatever was added.
        /// </summary>
        private static void Initialize()
        {
            if (Easy.commands != null)
                return;

            Easy.commands = new List<IEasyCommand>();
            try
            {
                IEnumerable<Type> types = AssemblyHelper.GetAllTypes();
                if (types == null)
                    return;

                foreach (Type t in types)
                {
                    // Interfaces and abstract types cannot be instantiated, so only concrete
                    // implementations reach CreateEasyCommand.
                    if (t.IsInterface)
                        continue;
                    if (t.IsAbstract)
                        continue;
                    if (typeof(IEasyCommand).IsAssignableFrom(t) == false)
                        continue;

                    IEasyCommand command = CreateEasyCommand(t);
                    if (command == null)
                        continue;

                    Easy.commands.Add(command);
                }
            }
            catch
            {
            }
            CreateHelp();
        }

        /// <summary>
        /// Takes the text before the first action marker, removes CR and LF, trims it and
        /// upper-cases it. For example, "speed=10" gives "SPEED" and "motor 1?" gives "MOTOR 1".
        /// Because empty pieces are dropped, a leading marker such as "?temp" gives "TEMP".
        /// </summary>
        private static string GetReplyCommand(string command)
        {
            if (string.IsNullOrEmpty(command))
                return string.Empty;

            string[] parts = command.Split(new string[] { Easy.kSetting, Easy.kGetting, Easy.kSubscribe, Easy.kUnsubscribe }, StringSplitOptions.RemoveEmptyEntries);
            if (parts == null || parts.Length == 0 || string.IsNullOrWhiteSpace(parts[0]))
                return string.Empty;

            return parts[0].Replace("\n", "").Replace("\r", "").Trim().ToUpper();
        }
        /// <summary>
        /// Reflects the enum's public static fields, which are its members. It writes one
        /// "number=description" line for each member that has a Description and skips members
        /// without one.
        /// </summary>
        private static string GetEasyCodesHelp()
        {
            string codes = string.Empty;
            FieldInfo[] infos = typeof(EasyCodes).GetFields(BindingFlags.Static | BindingFlags.Public);
            if (infos == null || infos.Length == 0)
                return codes;

            for (int i = 0; i < infos.Length; i++)
            {
                // For a static field the argument to GetValue is ignored, so the name passed here
                // has no effect.
                EasyCodes value = (EasyCodes)infos[i].GetValue(infos[i].Name);
                DescriptionAttribute[] atts = infos[i].GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
                if (atts == null || atts.Length == 0)
                    continue;

                codes += ((int)value).ToString() + "=" + atts[0].Description + NewLine;
            }
            return codes;
        }
        /// <summary>
        /// Returns the member's Description, or its plain name when there is none. The value is
        /// expected to be a defined member, because GetField looks it up by that name.
        /// </summary>
        private static string GetEasyCodesDescription(EasyCodes value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] atts = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            fi = null;
            if (atts != null && atts.Length > 0)
                return atts[0].Description;

            atts = null;
            return value.ToString();
        }

        /// <summary>
        /// The description goes through GetReplyCommand as if it were a command, so it is
        /// upper-cased and cut at any marker character. A description "Invalid value" gives "ERR n
        /// [INVALID VALUE]".
        /// </summary>
        public string GetErrorMessage(EasyCodes code)
        {
            return GetErrorMessage(code, GetEasyCodesDescription(code));
        }
        public string GetErrorMessage(EasyCodes code, string command)
        {
            // For example, a code with value 2 and the command "speed=abc" give "ERR 2
            // [SPEED]\r\n".
            return string.Format(Easy.kErrorMessage, (int)code, GetReplyCommand(command)) + NewLine;
        }

        /// <summary>
        /// Writes one line per dictionary entry. An empty key gives "NAME=value" and any other key
        /// gives "NAME key=value". For example, "temp?" with {"": "25"} gives "TEMP=25". AppendLine
        /// uses Environment.NewLine, not the NewLine property. A null dictionary gives an empty
        /// string.
        /// </summary>
        public string GetReplyMessage(string command, Dictionary<string, string> value)
        {
            StringBuilder sb = new StringBuilder();
            if (value == null)
                return sb.ToString();
            foreach (KeyValuePair<string, string> kvp in value)
            {
                if (string.IsNullOrEmpty(kvp.Key))
                    sb.AppendFormat(Easy.kReplyMessage, GetReplyCommand(command), kvp.Value).AppendLine();
                else
                    sb.AppendFormat(Easy.kReplyMessage, GetReplyCommand(command) + " " + kvp.Key.Trim(), kvp.Value).AppendLine();
            }

            return sb.ToString();
        }

        public byte[] GetMessage(string response)
        {
            // Encoding.ASCII replaces characters outside ASCII with '?'.
            return System.Text.Encoding.ASCII.GetBytes(response);
        }


        public IEasyCommand GetCommand(string command)
        {
            IEasyCommand easyCommand = null;

            if (Easy.commands == null)
                return easyCommand;
            if (string.IsNullOrWhiteSpace(command))
                return easyCommand;

            // '=' is checked first, so "OFFSET=-5" is a Set and not an Unsubscribe. Text with none
            // of '=', '+' or '-' is a Get even without '?'. A '-' inside a name, as in "A-B?",
            // makes it an Unsubscribe.
            EasyAction action = (command.Contains(Easy.kSetting) ? EasyAction.Set : command.Contains(Easy.kSubscribe) ? EasyAction.Subscribe : command.Contains(Easy.kUnsubscribe) ? EasyAction.Unsubscribe : EasyAction.Get);
            string[] recvCommands = null;
            // A Set splits only at the first '=', so the value may itself contain '='. A leading
            // marker leaves an empty first piece, which is dropped: "+TEMP" gives ["TEMP"] and no
            // value.
            if (action == EasyAction.Set)
                recvCommands = command.Split(new String[] { Easy.kSetting }, 2, StringSplitOptions.RemoveEmptyEntries);
            else if (action == EasyAction.Subscribe)
                recvCommands = command.Split(new String[] { Easy.kSubscribe }, StringSplitOptions.RemoveEmptyEntries);
            else if (action == EasyAction.Unsubscribe)
                recvCommands = command.Split(new String[] { Easy.kUnsubscribe }, StringSplitOptions.RemoveEmptyEntries);
            else
                recvCommands = command.Split(new String[] { Easy.kGetting }, StringSplitOptions.RemoveEmptyEntries);

            if (recvCommands == null || recvCommands.Length == 0)
                return easyCommand;

            // Splits on spaces that have an even number of double quotes on both sides, that is,
            // spaces outside quotes. For example, MOVE "a b" 3 gives MOVE, "a b" and 3.
            string[] parms = System.Text.RegularExpressions.Regex.Split(recvCommands[0], "(?<=^[^\"]*(?:\"[^\"]*\"[^\"]*)*) (?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
            List<string> parmToList = new List<string>();

            for (int i = 0; i < parms.Length; i++)
            {
                // Quotes are stripped only when there are at least two tokens, so a lone quoted
                // token keeps its quotes. A quoted token is kept even when its content is empty,
                // while unquoted blank tokens are dropped.
                if (((parms.Length >= 2) && (parms[i].StartsWith("\"") && parms[i].EndsWith("\""))))
                    parmToList.Add(parms[i].Substring(1, parms[i].Length - 2));  // Adicionado variáveis citadas
                else if (!string.IsNullOrWhiteSpace(parms[i]))
                    parmToList.Add(parms[i]);  // Adicionado variáveis normais
            }
            parms = parmToList.ToArray();
            if (parms == null || parms.Length == 0)
                return easyCommand;

            // The name is upper-cased and compared case-sensitively with string.Compare, so a
            // command's Name must be upper case to match.
            string commandName = parms[0].Trim().ToUpper();
            // With only a name and no parameters this is an empty array, not null.
            string[] parameters = new string[parms.Length - 1];
            if (parms.Length > 1)
                Array.Copy(parms, 1, parameters, 0, parms.Length - 1);

            // The first command whose name matches wins. The clone then gets the raw text, the
            // action and the value; "SPEED=10" gives Value "10" and "TEMP?" gives null. No match
            // returns null.
            foreach (var c in Easy.commands)
            {
                if (c == null)
                    continue;
                if (string.Compare(c.Name, commandName) != 0)
                    continue;

                easyCommand = c.Clone(parameters);
                easyCommand.Command = command;
                easyCommand.Action = action;
                easyCommand.Value = (recvCommands.Length > 1 ? recvCommands[1] : null);
                break;
            }
            return easyCommand;
        }

        /// <summary>
        /// Returns null for a null or empty buffer, a len larger than the buffer, or blank text.
        /// Otherwise it returns a list, which may be empty. For example, "SPEED=10|TEMP?\r\n" is
        /// split into "SPEED=10" and "TEMP?". Pieces that match no registered command are dropped
        /// silently.
        /// </summary>
        public List<IEasyCommand> GetCommands(byte[] buffer, int len)
        {
            List<IEasyCommand> commands = null;

            if (buffer == null || buffer.Length == 0 || len > buffer.Length)
                return commands;

            string message = Encoding.ASCII.GetString(buffer, 0, len);
            if (string.IsNullOrWhiteSpace(message))
                return commands;

            string[] concatCommands = message.Split(new String[] { Easy.kMultiple, Easy.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            if (concatCommands == null || concatCommands.Length == 0)
                return commands;

            commands = new List<IEasyCommand>();
            for (int i = 0; i < concatCommands.Length; i++)
            {
                string singleCommand = concatCommands[i];
                if (string.IsNullOrWhiteSpace(singleCommand))
                    continue;
                IEasyCommand easyCommand = GetCommand(singleCommand);
                if (easyCommand == null)
                    continue;
                commands.Add(easyCommand);
                easyCommand = null;
            }
            return commands;
        }
    }
}
