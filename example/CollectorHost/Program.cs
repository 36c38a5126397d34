// The host's part of a collecting run, as the platform plays it for a collector plug-in: reads the
// setting values and a destination folder, shows what the collector asks for and what it offers,
// validates the settings, then collects and prints each event the collector raises.
// Usage: mono CollectorHost.exe <settings file> <destination folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using BelraRia.EDiscovery.Collectors.LegalReview;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector;
using BelraRia.EDiscovery.Collectors.LegalReview.Settings;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;

namespace CollectorHost
{
    internal static class Program
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Program));

        // A few metadata values shown for each document (the alias each one is collected under).
        private static readonly string[] ShownMetadata = { "zz_lr_matter_id", "source_family", "source_ep", "Custodian", "author" };

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: mono CollectorHost.exe <settings file> <destination folder>");
                return 2;
            }

            // log4net to the console, collector messages from Info up.
            var layout = new PatternLayout("%date{HH:mm:ss} %-5level %logger{1} - %message%newline");
            layout.ActivateOptions();
            BasicConfigurator.Configure(new ConsoleAppender { Layout = layout });
            ((Hierarchy)LogManager.GetRepository()).Root.Level = Level.Info;

            // <settings><setting name="...">value</setting>...</settings>, XML values in CDATA.
            Dictionary<string, string> values = XElement.Load(args[0]).Elements("setting")
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value.Trim());

            // The credentials editor's part: user name and password become the stored token.
            values[Constants.ImpersonationSecurityToken] = CryptoSerializer.Serialize(new LrCollectorSecurityToken
            {
                UserName = Value(values, "UserName"),
                Password = Value(values, "Password"),
                Domain = Value(values, "Domain")
            });

            var collector = new LegalReviewCollector();
            CollectorInfo info = collector.Info;
            Console.WriteLine($"{info.Name}: {info.Description}");
            foreach (SettingInfo setting in info.SettingNames)
            {
                Console.WriteLine($"  asks for {setting.Name} ({setting.Type}, editor {setting.Editor}"
                    + (setting.PossibleValues.Count == 0 ? "" : ", one of " + string.Join("|", setting.PossibleValues.Select(p => p.Key))) + ")");
            }

            // The platform keeps a value for every setting the collector declares; unset ones are blank.
            Dictionary<SettingInfo, string> current = info.SettingNames.ToDictionary(s => s, s => Value(values, s.Name) ?? "");
            Dictionary<SettingInfo, string> updated = collector.UpdateSettings(current, new Dictionary<string, string>());
            foreach (DataPair<string, string> offered in updated.Keys.Single(s => s.Name == Constants.LegalReviewSources).PossibleValues)
            {
                MatterSelectorItem matter = MatterSelectorItem.Deserialize(offered.Value);
                Console.WriteLine($"Matter offered: {offered.Key} #{matter.MatterId} {matter.NatterName}");
            }
            foreach (DataPair<string, string> offered in updated.Keys.Single(s => s.Name == Constants.Queries).PossibleValues)
            {
                QuerySelectorItem query = QuerySelectorItem.Deserialize(offered.Value);
                Console.WriteLine($"Query offered: {query.Query} ({(query.IsSaved ? "saved as " + query.SavedName : "recent")}) in {query.MatterName}");
            }

            Dictionary<string, string> config = updated.ToDictionary(kv => kv.Key.Name, kv => kv.Value);
            try
            {
                Console.WriteLine("Settings valid: " + collector.ValidateSettings(config));
            }
            catch (CollectorException e)
            {
                Console.WriteLine("Settings not valid: " + e.Message);
                return 1;
            }

            int errors = 0;
            collector.DestinationDirectory = Path.GetFullPath(args[1]);
            collector.DocumentFound += (sender, e) => Console.WriteLine("Found " + Describe(e.Document));
            collector.DocumentCollected += (sender, e) =>
            {
                Console.WriteLine("Collected " + Describe(e.Document));
                PrintFiles(e.Document, "  ");
                if (e.Exception != null)
                {
                    errors++;
                    Console.WriteLine("  with error: " + e.Exception.Message);
                }
            };
            collector.CollectingError += (sender, e) =>
            {
                errors++;
                Console.WriteLine("Collecting error: " + e.Exception);
            };
            collector.CollectingFinished += (sender, e) => Console.WriteLine($"Collecting finished into {collector.DestinationDirectory}");

            Logger.Info("Collecting to " + collector.DestinationDirectory);
            collector.CollectFolder(new CollectingFolder { Settings = config }, CancellationToken.None);
            return errors == 0 ? 0 : 1;
        }

        private static string Value(Dictionary<string, string> values, string name)
        {
            return values.TryGetValue(name, out string value) ? value : null;
        }

        /// <summary>
        /// The document's index id, its name and a few metadata values.
        /// </summary>
        private static string Describe(Document document)
        {
            PropertySet common = document.MetaData.Common;
            string name = common.Properties.FirstOrDefault(p => string.Equals(p.Name, "filename", StringComparison.OrdinalIgnoreCase))?.Value;
            return $"{common.GetPropValue(FieldNames.IndexId, "?")} {name}"
                + string.Concat(ShownMetadata.Where(n => common.GetPropValue(n, null) != null).Select(n => $" {n}={common[n]}"));
        }

        /// <summary>
        /// The files written for the document, then its child documents with theirs.
        /// </summary>
        private static void PrintFiles(Document document, string indent)
        {
            foreach (SubFile file in document.Files)
            {
                Console.WriteLine($"{indent}file {file.FileName}");
            }
            foreach (Document child in (document as CompositeDocument)?.ChildDocuments ?? new List<Document>())
            {
                Console.WriteLine($"{indent}child {Describe(child)}");
                PrintFiles(child, indent + "  ");
            }
        }
    }
}
