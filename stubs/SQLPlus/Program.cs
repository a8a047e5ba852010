// Stand-in for Oracle SQL*Plus (SQLPlus.exe): runs a script on PostgreSQL through the Oracle.ManagedDataAccess stand-in.
// Usage:
//   SQLPlus.exe [-S] [user/password@datasource [@script [arg1 ... argN]]]
// Without a logon it reads it from standard input, then commands; HOAutoUpdate2's RunSQLScript writes the logon and
// @"script" arg1 ... "argN" there, so no password is on the command line. Quoted script paths and arguments may hold spaces.
// The datasource is a TNS descriptor without spaces, e.g.
//   (DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=localhost)(PORT=5432))(CONNECT_DATA=(SERVICE_NAME=tordarix)))
// &1 ... &N in the script take the arguments. Statements end with ; at line end, blocks (DECLARE/BEGIN/CREATE PROCEDURE ...)
// with a line holding only /; DECLARE/BEGIN blocks run as PL/pgSQL (DO). SQL*Plus commands it needs: PROMPT, SPOOL,
// WHENEVER SQLERROR, SET DEFINE, EXEC, CONNECT, @, EXIT; others (SET, COLUMN, ...) are ignored. Every statement is
// committed at once (PostgreSQL autocommit), so EXIT ROLLBACK undoes nothing. Unlike SQL*Plus, blank lines do not end a statement.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using Oracle.ManagedDataAccess.Client;

namespace SQLPlus
{
    internal static class Program
    {
        private static OracleConnection connection;
        private static string[] arguments = new string[0];
        private static StreamWriter spool;
        private static bool silent;
        private static bool define = true;
        private static bool exitOnError;
        private static int exitOnErrorCode;
        private static bool lastFailed;
        private static string lastStatement;

        private static int Main(string[] args)
        {
            int i = 0;
            while (i < args.Length && args[i].StartsWith("-"))
            {
                if (args[i].Equals("-S", StringComparison.OrdinalIgnoreCase))
                    silent = true;
                i++;
            }

            string logon = i < args.Length ? args[i++] : null;
            for (int attempt = 0; connection == null && attempt < 3; attempt++)
            {
                if (logon == null)
                {
                    Console.Write("Enter user-name: ");
                    logon = Console.ReadLine();
                    if (logon == null)
                        return 1;
                }
                Connect(logon);
                logon = null;
            }
            if (connection == null)
            {
                Console.WriteLine("SP2-0157: unable to CONNECT to ORACLE after 3 attempts, exiting SQL*Plus");
                return 1;
            }

            int? code = null;
            if (i < args.Length && args[i].StartsWith("@"))
            {
                arguments = args.Skip(i + 1).ToArray();
                code = RunScript(args[i].Substring(1), Directory.GetCurrentDirectory());
            }
            if (code == null)
                code = Run(Console.In, true, Directory.GetCurrentDirectory());
            return Exit(code ?? 0);
        }

        private static int Exit(int code)
        {
            if (spool != null)
                spool.Close();
            if (connection != null)
            {
                if (!silent)
                    Console.WriteLine("Disconnected from PostgreSQL " + connection.ServerVersion);
                connection.Close();
            }
            return code;
        }

        private static void Output(string text)
        {
            Console.WriteLine(text);
            if (spool != null)
                spool.WriteLine(text);
        }

        // user[/password][@datasource] [AS SYSDBA]
        private static void Connect(string logon)
        {
            if (connection != null)
                connection.Close();
            connection = null;

            // An AS SYSDBA or other AS SYS... clause is stripped and ignored, whereas SQL*Plus
            // connects with that administrative privilege.
            string text = Regex.Replace(logon.Trim(), @"\s+AS\s+SYS\w+$", "", RegexOptions.IgnoreCase);
            int at = text.IndexOf('@');
            string head = at >= 0 ? text.Substring(0, at) : text;
            int slash = head.IndexOf('/');
            string password;
            if (slash >= 0)
            {
                password = head.Substring(slash + 1);
                head = head.Substring(0, slash);
            }
            else
            {
                // The password is read with echo, unlike SQL*Plus, which hides it while it is
                // typed.
                Console.Write("Enter password: ");
                password = Console.ReadLine() ?? "";
            }

            OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder();
            builder.DataSource = at >= 0 ? text.Substring(at + 1) : "";
            builder.UserID = head;
            builder.Password = password;
            try
            {
                OracleConnection opened = new OracleConnection(builder.ConnectionString);
                opened.Open();
                connection = opened;
                if (!silent)
                {
                    Console.WriteLine();
                    Console.WriteLine("Connected to:");
                    Console.WriteLine("PostgreSQL " + connection.ServerVersion);
                    Console.WriteLine();
                }
            }
            catch (Exception ex)
            {
                Output("ERROR:");
                Output(Message(ex));
                Output("");
            }
        }

        private static int? RunScript(string path, string directory)
        {
            path = Path.Combine(directory, path);
            if (!File.Exists(path) && Path.GetExtension(path).Length == 0)
                path += ".sql";
            if (!File.Exists(path))
            {
                Output("SP2-0310: unable to open file \"" + path + "\"");
                return null;
            }
            using (StreamReader reader = new StreamReader(path))
                return Run(reader, false, Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        // Reads statements and commands line by line; answers an exit code once EXIT is met, null at the end of input.
        private static int? Run(TextReader reader, bool interactive, string directory)
        {
            StringBuilder buffer = new StringBuilder();
            int lines = 0;
            bool block = false;
            bool dollarQuoted = false;
            string dollarTag = null;
            bool inComment = false;

            while (true)
            {
                if (interactive)
                    Console.Write(lines == 0 ? "SQL> " : string.Format("{0,3}  ", lines + 1));
                string line = reader.ReadLine();
                if (line == null)
                    return null;
                string trimmed = line.Trim();

                if (lines == 0)
                {
                    if (inComment)
                    {
                        inComment = !trimmed.Contains("*/");
                        continue;
                    }
                    if (trimmed.Length == 0 || trimmed.StartsWith("--") || Regex.IsMatch(trimmed, @"^REM(A|AR|ARK)?(\s|$)", RegexOptions.IgnoreCase))
                        continue;
                    if (trimmed.StartsWith("/*"))
                    {
                        inComment = !trimmed.Contains("*/");
                        continue;
                    }
                }
                line = Substitute(line);
                trimmed = line.Trim();

                if (lines == 0)
                {
                    if (trimmed == "/")
                    {
                        if (lastStatement != null && !Execute(lastStatement, null) && exitOnError)
                            return exitOnErrorCode;
                        continue;
                    }
                    bool handled;
                    int? code = Command(trimmed, directory, out handled);
                    if (code != null)
                        return code;
                    if (handled)
                        continue;
                    block = Regex.IsMatch(trimmed, @"^(DECLARE\b|BEGIN\b(?!\s*(;|TRANSACTION\b|WORK\b|ISOLATION\b))|CREATE\s+(OR\s+REPLACE\s+)?((NON)?EDITIONABLE\s+)?(FUNCTION|PROCEDURE|PACKAGE|TRIGGER|TYPE)\b)", RegexOptions.IgnoreCase);
                    dollarQuoted = false;
                    dollarTag = null;
                }

                if (trimmed == "/" || (block && trimmed == "."))
                {
                    lastStatement = buffer.ToString();
                    buffer.Clear();
                    lines = 0;
                    if (trimmed == "/" && !Execute(lastStatement, null) && exitOnError)
                        return exitOnErrorCode;
                    continue;
                }

                // PostgreSQL bodies are quoted $tag$ ... $tag$; a ; inside them ends nothing.
                foreach (Match m in Regex.Matches(line, @"(?<![\w$])\$(?:[A-Za-z_]\w*)?\$"))
                {
                    dollarQuoted = true;
                    if (dollarTag == null)
                        dollarTag = m.Value;
                    else if (dollarTag == m.Value)
                        dollarTag = null;
                }

                if (dollarTag == null && trimmed.EndsWith(";") && (!block || dollarQuoted))
                {
                    buffer.Append(line.Substring(0, line.LastIndexOf(';')));
                    lastStatement = buffer.ToString();
                    buffer.Clear();
                    lines = 0;
                    if (!Execute(lastStatement, null) && exitOnError)
                        return exitOnErrorCode;
                    continue;
                }
                buffer.Append(line).Append('\n');
                lines++;
            }
        }

        private static bool IsCommand(string word, string name, int shortest)
        {
            return word.Length >= shortest && name.StartsWith(word, StringComparison.OrdinalIgnoreCase);
        }

        // SQL*Plus commands; answers an exit code for EXIT (or a script that exited).
        private static int? Command(string text, string directory, out bool handled)
        {
            handled = true;
            if (text.StartsWith("@"))
            {
                bool relative = text.StartsWith("@@");
                string[] parts = Regex.Matches(text.Substring(relative ? 2 : 1).TrimEnd(';'), "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
                if (parts.Length == 0)
                    return null;
                if (parts.Length > 1)
                    arguments = parts.Skip(1).ToArray();
                return RunScript(parts[0], relative ? directory : Directory.GetCurrentDirectory());
            }

            string word = Regex.Match(text, @"^[^\s;]+").Value;
            string rest = text.Substring(word.Length).Trim();
            if (IsCommand(word, "PROMPT", 3))
            {
                Output(rest);
                return null;
            }
            rest = rest.TrimEnd(';').Trim();

            if (IsCommand(word, "SET", 3))
            {
                if (Regex.IsMatch(rest, @"^(TRANSACTION|ROLE|CONSTRAINTS?)\b", RegexOptions.IgnoreCase))
                {
                    handled = false;
                    return null;
                }
                // Any value other than OFF turns substitution on with &; in SQL*Plus, SET DEFINE
                // can also name another prefix character, which is not supported here.
                Match m = Regex.Match(rest, @"^DEF(INE)?\s+(\S+)", RegexOptions.IgnoreCase);
                if (m.Success)
                    define = !m.Groups[2].Value.Equals("OFF", StringComparison.OrdinalIgnoreCase);
                return null;
            }
            if (IsCommand(word, "SPOOL", 3))
            {
                Spool(rest);
                return null;
            }
            if (IsCommand(word, "WHENEVER", 4))
            {
                Match m = Regex.Match(rest, @"^SQLERROR\s+(EXIT|CONTINUE)\b\s*(\S*)", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    exitOnError = m.Groups[1].Value.Equals("EXIT", StringComparison.OrdinalIgnoreCase);
                    exitOnErrorCode = ExitCode(m.Groups[2].Value);
                }
                return null;
            }
            if (IsCommand(word, "EXIT", 3) || IsCommand(word, "QUIT", 4))
                return ExitCode(rest.Split(' ')[0]);
            if (IsCommand(word, "EXECUTE", 4))
            {
                // The text is run as a CALL, with empty parentheses added when none are given.
                // SQL*Plus instead wraps EXECUTE text in BEGIN ... END, so here only a single
                // procedure call works.
                string call = rest.Contains("(") ? rest : rest + "()";
                if (!Execute("CALL " + call, "PL/SQL procedure successfully completed.") && exitOnError)
                    return exitOnErrorCode;
                return null;
            }
            if (IsCommand(word, "CONNECT", 4))
            {
                Connect(rest);
                if (connection != null && !silent)
                    Output("Connected.");
                return null;
            }
            if (IsCommand(word, "DISCONNECT", 4))
            {
                if (connection != null)
                    connection.Close();
                connection = null;
                return null;
            }
            if (IsCommand(word, "START", 3))
                return Command("@" + rest, directory, out handled);

            // These commands are accepted and do nothing. DEFINE sets no variable, ACCEPT reads no
            // input, VARIABLE and PRINT create and show no bind variables, and HOST runs no
            // command, all of which SQL*Plus does.
            string[] ignored = { "DEFINE:3", "UNDEFINE:5", "COLUMN:3", "TTITLE:3", "BTITLE:3", "BREAK:3", "COMPUTE:4", "SHOW:3",
                "PAUSE:3", "CLEAR:2", "ACCEPT:3", "VARIABLE:3", "PRINT:3", "TIMING:4", "HOST:2", "DESCRIBE:4", "REPHEADER:4",
                "REPFOOTER:4", "STORE:3", "SAVE:3", "GET:3", "EDIT:2", "LIST:1", "INPUT:1", "APPEND:1", "CHANGE:1", "DEL:3", "PASSWORD:4" };
            foreach (string entry in ignored)
            {
                string[] pair = entry.Split(':');
                if (IsCommand(word, pair[0], int.Parse(pair[1])))
                    return null;
            }
            handled = false;
            return null;
        }

        // EXIT [SUCCESS|FAILURE|WARNING|n|SQL.SQLCODE] [COMMIT|ROLLBACK]; plain EXIT is SUCCESS.
        private static int ExitCode(string text)
        {
            int code;
            if (text.Equals("FAILURE", StringComparison.OrdinalIgnoreCase))
                return 1;
            if (text.Equals("WARNING", StringComparison.OrdinalIgnoreCase))
                return 2;
            // Gives just 1 after a failed statement and 0 otherwise, whereas SQL*Plus exits with
            // the last error's own code.
            if (text.Equals("SQL.SQLCODE", StringComparison.OrdinalIgnoreCase))
                return lastFailed ? 1 : 0;
            if (int.TryParse(text, out code))
                return code;
            return 0;
        }

        // SPOOL file [CREATE|REPLACE|APPEND] / SPOOL OFF; a file named without extension gets .lst, as in SQL*Plus.
        private static void Spool(string text)
        {
            Match m = Regex.Match(text, "^(?:\"([^\"]*)\"|(\\S+))(?:\\s+(\\S+))?");
            if (!m.Success)
                return;
            string file = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
            if (spool != null)
                spool.Close();
            spool = null;
            if (file.Equals("OFF", StringComparison.OrdinalIgnoreCase) || file.Equals("OUT", StringComparison.OrdinalIgnoreCase))
                return;
            if (Path.GetExtension(file).Length == 0)
                file += ".lst";
            bool append = m.Groups[3].Value.StartsWith("APP", StringComparison.OrdinalIgnoreCase);
            try
            {
                spool = new StreamWriter(file, append);
                spool.AutoFlush = true;
            }
            catch (Exception)
            {
                Output("SP2-0606: Cannot create SPOOL file \"" + file + "\"");
            }
        }

        // &1 ... &N take the arguments (&10 is the tenth, not &1 and 0); a . right after the number is swallowed, as SQL*Plus does.
        private static string Substitute(string line)
        {
            if (!define)
                return line;
            // Only numbered variables are replaced. SQL*Plus also replaces named ones such as
            // &name, keeps &&n defined so later uses are not prompted again, and by default prints
            // old and new lines; none of that happens here.
            return Regex.Replace(line, @"&&?(\d+)\.?", m =>
            {
                int n = int.Parse(m.Groups[1].Value);
                if (n >= 1 && n <= arguments.Length)
                    return arguments[n - 1];
                Console.Write("Enter value for " + n + ": ");
                return Console.ReadLine() ?? "";
            });
        }

        private static string Message(Exception ex)
        {
            PostgresException pg = ex as PostgresException;
            // Errors show the PostgreSQL SQLSTATE and message rather than an ORA- number, so
            // output checks for ORA- codes find none.
            return pg != null ? pg.SqlState + ": " + pg.MessageText : ex.Message;
        }

        private static bool Execute(string statement, string done)
        {
            if (connection == null)
            {
                Output("SP2-0640: Not connected");
                lastFailed = true;
                return false;
            }
            string text = statement;
            if (Regex.IsMatch(text, @"^\s*(DECLARE|BEGIN)\b", RegexOptions.IgnoreCase))
            {
                text = "DO $sqlplus$ " + text + "\n$sqlplus$";
                done = "PL/SQL procedure successfully completed.";
            }
            try
            {
                using (OracleCommand command = new OracleCommand(text, connection))
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount > 0)
                    {
                        PrintRows(reader);
                    }
                    else
                    {
                        reader.Close();
                        Output("");
                        Output(done ?? Feedback(statement, reader.RecordsAffected));
                        Output("");
                    }
                }
                lastFailed = false;
                return true;
            }
            catch (Exception ex)
            {
                PostgresException pg = ex as PostgresException;
                int lineNumber = 1;
                if (pg != null && pg.Position > 0)
                {
                    string before = text.Substring(0, Math.Min(pg.Position - 1, text.Length));
                    lineNumber = before.Count(c => c == '\n') + 1;
                    int column = before.Length - (before.LastIndexOf('\n') + 1);
                    Output(text.Split('\n')[lineNumber - 1].TrimEnd('\r'));
                    Output(new string(' ', column) + "*");
                }
                Output("ERROR at line " + lineNumber + ":");
                Output(Message(ex));
                Output("");
                Output("");
                lastFailed = true;
                return false;
            }
        }

        private static string Feedback(string statement, int count)
        {
            string[] words = Regex.Matches(statement, @"[A-Za-z_]+").Cast<Match>().Take(10).Select(m => m.Value.ToUpperInvariant()).ToArray();
            string verb = words.Length > 0 ? words[0] : "";
            string rows = count == 1 ? "1 row " : count + " rows ";
            switch (verb)
            {
                case "INSERT":
                    return rows + "created.";
                case "UPDATE":
                    return rows + "updated.";
                case "DELETE":
                    return rows + "deleted.";
                case "MERGE":
                    return rows + "merged.";
                case "COMMIT":
                    return "Commit complete.";
                case "ROLLBACK":
                    return "Rollback complete.";
                case "GRANT":
                    return "Grant succeeded.";
                case "REVOKE":
                    return "Revoke succeeded.";
                case "TRUNCATE":
                    return "Table truncated.";
                case "COMMENT":
                    return "Comment created.";
                case "CALL":
                    return "Call completed.";
                case "DO":
                    return "PL/SQL procedure successfully completed.";
                case "CREATE":
                case "ALTER":
                case "DROP":
                    string[] skip = { "OR", "REPLACE", "UNIQUE", "GLOBAL", "TEMPORARY", "TEMP", "UNLOGGED", "FORCE", "NOFORCE",
                        "EDITIONABLE", "NONEDITIONABLE", "PUBLIC", "BITMAP" };
                    string[] kind = words.Skip(1).SkipWhile(w => skip.Contains(w)).Take(2).ToArray();
                    string name = kind.Length == 0 ? "Statement" : kind[0];
                    if (kind.Length > 1 && ((kind[0] == "PACKAGE" || kind[0] == "TYPE") && kind[1] == "BODY" || kind[0] == "MATERIALIZED"))
                        name += " " + kind[1];
                    name = name.Substring(0, 1) + name.Substring(1).ToLowerInvariant();
                    return name + (verb == "CREATE" ? " created." : verb == "ALTER" ? " altered." : " dropped.");
                default:
                    return "Statement processed.";
            }
        }

        private static void PrintRows(DbDataReader reader)
        {
            List<string[]> rows = new List<string[]>();
            string[] header = new string[reader.FieldCount];
            for (int i = 0; i < header.Length; i++)
                header[i] = reader.GetName(i).ToUpperInvariant();
            while (reader.Read())
            {
                string[] row = new string[header.Length];
                for (int i = 0; i < row.Length; i++)
                {
                    object value = reader.GetValue(i);
                    row[i] = value is DateTime
                        ? ((DateTime)value).ToString("dd-MMM-yy", CultureInfo.InvariantCulture).ToUpperInvariant()
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                rows.Add(row);
            }
            Output("");
            if (rows.Count == 0)
            {
                Output("no rows selected");
                Output("");
                return;
            }
            // Each column is as wide as its longest header or value, and the header is printed
            // once. SQL*Plus sizes columns from their declared type and repeats headers on each
            // page, every 14 lines by default.
            int[] widths = header.Select((h, i) => Math.Max(h.Length, rows.Max(r => r[i].Length))).ToArray();
            Output(string.Join(" ", header.Select((h, i) => h.PadRight(widths[i]))).TrimEnd());
            Output(string.Join(" ", widths.Select(w => new string('-', w))));
            foreach (string[] row in rows)
                Output(string.Join(" ", row.Select((v, i) => v.PadRight(widths[i]))).TrimEnd());
            Output("");
            if (rows.Count >= 6)
            {
                Output(rows.Count + " rows selected.");
                Output("");
            }
        }
    }
}
