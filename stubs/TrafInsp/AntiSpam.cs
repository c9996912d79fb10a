// Stand-in for the Traffic Inspector server's COM API (written from the portal's callers), not the real product.
// The antispam plug-in: rules and tagged messages kept in the database. Its licence answer always refuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Mono.Data.Sqlite;

namespace TrafInsp
{
    /// <summary>
    /// The antispam plug-in's interface, as GetPluginIntf(7) hands it out
    /// </summary>
    public class AntiSpamController : tiantispam.ITIAntiSpamController
    {
        public const string ConfigRuleId = ":config:";

        private static T Use<T>(Func<SqliteConnection, T> action)
        {
            using (SqliteConnection connection = Db.Open())
            {
                return action(connection);
            }
        }

        /// <summary>
        /// ("", "") all rules: &lt;Root&gt;&lt;Rule id context expression tag note position/&gt;...&lt;/Root&gt;;
        /// (":config:", "") the plug-in's configuration text (Settings 'AntiSpamConfig');
        /// (id, "") that rule alone
        /// </summary>
        public string ListRules(string ruleId, string arg)
        {
            if (ruleId == ConfigRuleId)
            {
                object text = Use(c => Db.Scalar(c, "SELECT Value FROM Settings WHERE Name = 'AntiSpamConfig'"));
                return text == null ? "" : Db.ToText(text);
            }
            List<DbRow> rules = Use(c => String.IsNullOrEmpty(ruleId)
                ? Db.Query(c, "SELECT * FROM AntiSpamRules ORDER BY Position, rowid")
                : Db.Query(c, "SELECT * FROM AntiSpamRules WHERE ID = @p0", ruleId));
            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = Db.CreateWriter(output))
            {
                writer.WriteStartElement("Root");
                foreach (DbRow rule in rules)
                {
                    writer.WriteStartElement("Rule");
                    Db.Attr(writer, "id", rule.Text("ID"));
                    Db.Attr(writer, "context", TrafInspAdminClass.Number(rule["Context"]));
                    Db.Attr(writer, "expression", rule.Text("Expression"));
                    Db.Attr(writer, "tag", TrafInspAdminClass.Number(rule["Tag"]));
                    Db.Attr(writer, "note", rule.Text("Note"));
                    Db.Attr(writer, "position", TrafInspAdminClass.Number(rule["Position"]));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        /// <summary>
        /// Appends a rule and returns its id; {00000000-...} when the expression is no valid regex
        /// or no field is chosen
        /// </summary>
        public string AddRule(string ruleId, int context, string regex, int tag, string note)
        {
            if (!IsValid(context, regex))
            {
                return Db.NullGuid;
            }
            string id = Db.NewGuid();
            Use(c => Db.Execute(c, "INSERT INTO AntiSpamRules (ID, Position, Context, Expression, Tag, Note) " +
                "VALUES (@p0, (SELECT coalesce(max(Position), 0) + 1 FROM AntiSpamRules), @p1, @p2, @p3, @p4)",
                id, context, regex, tag, note ?? ""));
            return id;
        }

        /// <summary>
        /// Changes a rule (move 0), or moves it one place up (-1) or down (1) with its new values
        /// </summary>
        public bool ChangeRule(string ruleId, int context, string regex, int tag, int move, string note)
        {
            if (!IsValid(context, regex))
            {
                return false;
            }
            return Use(delegate (SqliteConnection connection)
            {
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    List<DbRow> rules = Db.Query(connection, "SELECT ID FROM AntiSpamRules ORDER BY Position, rowid");
                    int index = rules.FindIndex(r => String.Equals(r.Text("ID"), ruleId, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                    {
                        return false;
                    }
                    Db.Execute(connection, "UPDATE AntiSpamRules SET Context = @p1, Expression = @p2, Tag = @p3, Note = @p4 WHERE ID = @p0",
                        ruleId, context, regex, tag, note ?? "");
                    int target = index + Math.Sign(move);
                    if (move != 0 && target >= 0 && target < rules.Count)
                    {
                        DbRow moved = rules[index];
                        rules[index] = rules[target];
                        rules[target] = moved;
                    }
                    for (int i = 0; i < rules.Count; i++)
                    {
                        Db.Execute(connection, "UPDATE AntiSpamRules SET Position = @p1 WHERE ID = @p0", rules[i].Text("ID"), i + 1);
                    }
                    transaction.Commit();
                    return true;
                }
            });
        }

        public bool RemoveRule(string ruleId)
        {
            return Use(c => Db.Execute(c, "DELETE FROM AntiSpamRules WHERE ID = @p0", ruleId ?? "")) > 0;
        }

        /// <summary>
        /// Tags a message (by its id or its SMTP message id): 1 good, -1 bad, 0 undefined
        /// </summary>
        public bool TagMessage(string messageId, int tag)
        {
            if (tag < -1 || tag > 1)
            {
                return false;
            }
            return Use(c => Db.Execute(c, "UPDATE AntiSpamMessages SET Tag = @p1 WHERE ID = @p0 OR MessId = @p0", messageId ?? "", tag)) > 0;
        }

        /// <summary>
        /// The licence check of a user always refuses here
        /// </summary>
        public bool CheckUserLicense(string userGuid)
        {
            return false;
        }

        private static readonly Dictionary<string, string> messageColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "tag", "Tag" }, { "from", "MailFrom" }, { "to", "RcptTo" }, { "subject", "Subject" }, { "date", "Time" }
        };

        /// <summary>
        /// Messages of [startUtc, endUtc), of one user when given. Parameters:
        /// &lt;parameters [enumerate="yes"] first count [order="-|+"]&gt;&lt;parameter field [value] [order]/&gt;...
        /// With enumerate the answer is the count; otherwise
        /// &lt;messages&gt;&lt;message id messid user date tag from to subject/&gt;...&lt;/messages&gt;
        /// </summary>
        public string ListMessages(DateTime startUtc, DateTime endUtc, string userGuid, string paramsXml)
        {
            List<string> where = new List<string> { "datetime(Time) >= datetime(@p0)", "datetime(Time) < datetime(@p1)" };
            List<object> args = new List<object>
            {
                startUtc.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                endUtc.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
            };
            if (!String.IsNullOrEmpty(userGuid))
            {
                where.Add("UserGUID = @p" + args.Count);
                args.Add(userGuid);
            }
            List<string> order = new List<string>();
            bool enumerate = false;
            int first = 0;
            int count = 0;
            string rootOrder = "";
            if (!String.IsNullOrEmpty(paramsXml))
            {
                XmlDocument parameters = new XmlDocument();
                parameters.LoadXml(paramsXml);
                XmlElement root = parameters.DocumentElement;
                enumerate = root.GetAttribute("enumerate") == "yes";
                Int32.TryParse(root.GetAttribute("first"), out first);
                Int32.TryParse(root.GetAttribute("count"), out count);
                rootOrder = root.GetAttribute("order");
                foreach (XmlElement parameter in root.ChildNodes.OfType<XmlElement>())
                {
                    string column;
                    if (!messageColumns.TryGetValue(parameter.GetAttribute("field"), out column))
                    {
                        continue;
                    }
                    if (parameter.HasAttribute("value"))
                    {
                        string value = parameter.GetAttribute("value");
                        if (column == "Tag")
                        {
                            where.Add("Tag = @p" + args.Count);
                            args.Add((long)Db.ToDouble(value));
                        }
                        else if (column == "Time")
                        {
                            where.Add("datetime(Time) = datetime(@p" + args.Count + ")");
                            args.Add(value);
                        }
                        else
                        {
                            where.Add(column + " LIKE @p" + args.Count);
                            args.Add(value);
                        }
                    }
                    string direction = parameter.GetAttribute("order");
                    if (direction == "+" || direction == "-")
                    {
                        order.Add((column == "Time" ? "datetime(Time)" : column) + (direction == "-" ? " DESC" : " ASC"));
                    }
                }
            }
            if (order.Count == 0)
            {
                order.Add(rootOrder == "-" ? "datetime(Time) DESC" : "datetime(Time) ASC");
            }
            string filter = " WHERE " + String.Join(" AND ", where);
            if (enumerate)
            {
                object total = Use(c => Db.Scalar(c, "SELECT count(*) FROM AntiSpamMessages" + filter, args.ToArray()));
                return Db.ToText(total);
            }
            string sql = "SELECT * FROM AntiSpamMessages" + filter + " ORDER BY " + String.Join(", ", order) + ", rowid";
            if (count > 0)
            {
                sql += " LIMIT " + count.ToString(CultureInfo.InvariantCulture) + " OFFSET " + Math.Max(first, 0).ToString(CultureInfo.InvariantCulture);
            }
            else if (first > 0)
            {
                sql += " LIMIT -1 OFFSET " + first.ToString(CultureInfo.InvariantCulture);
            }
            List<DbRow> messages = Use(c => Db.Query(c, sql, args.ToArray()));
            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = Db.CreateWriter(output))
            {
                writer.WriteStartElement("messages");
                foreach (DbRow message in messages)
                {
                    writer.WriteStartElement("message");
                    Db.Attr(writer, "id", message.Text("ID"));
                    Db.Attr(writer, "messid", message.Text("MessId"));
                    Db.Attr(writer, "user", message.Text("UserGUID"));
                    Db.Attr(writer, "date", TrafInspAdminClass.DateText(message["Time"]));
                    Db.Attr(writer, "tag", TrafInspAdminClass.Number(message["Tag"]));
                    Db.Attr(writer, "from", message.Text("MailFrom"));
                    Db.Attr(writer, "to", message.Text("RcptTo"));
                    Db.Attr(writer, "subject", message.Text("Subject"));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return output.ToString();
        }

        private static bool IsValid(int context, string regex)
        {
            if ((context & 15) == 0 || String.IsNullOrEmpty(regex))
            {
                return false;
            }
            try
            {
                new Regex(regex);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
