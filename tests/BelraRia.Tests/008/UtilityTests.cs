using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.SemanticLogging;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Xunit;

namespace BelraRia.Tests.Tools
{
	public class UtilityTests
	{
		private class Settings : ConfigSettingsReader
		{
			public int Count => GetFromConfigOrDefault("Count", -1);
			public DayOfWeek Day => GetFromConfigOrThrow<DayOfWeek>("Day");
			public int Missing => GetFromConfigOrThrow<int>("Missing");
		}

		private static void ReadSettings()
		{
			var settings = new Settings();
			AppDomain.CurrentDomain.SetData("result", $"{settings.Count} {settings.Day} {Assert.Throws<ArgumentNullException>(() => settings.Missing).ParamName}");
		}

		[Fact]
		public void SettingsAreReadFromConfiguration()
		{
			Assert.Equal("12 Friday Missing", ToolsTempFolder.RunWithConfig("<appSettings><add key='Count' value='12'/><add key='Day' value='friday'/></appSettings>", ReadSettings));
			using (var temp = new ToolsTempFolder())
			{
				var file = temp.File("x.config", "<configuration><appSettings><add key='A' value='1'/><add key='a' value='2'/></appSettings></configuration>");
				Assert.Equal("2", ConfigSettingsReader.ReadConfigurationFile("x", file)["A"]);
			}
		}

		public class Payload
		{
			public string Name { get; set; }
		}

		private class Sample
		{
			protected internal static void Split(out int number, ref long rest) => number = 0;
		}

		[Fact]
		public void SmallUtilitiesWork()
		{
			Assert.Equal(new byte[] { 1, 2, 3 }, ByteArrayTools.CombineBytes(new byte[] { 1, 2 }, new byte[] { 3 }));
			Assert.Equal(new DateTime(2020, 1, 1, 1, 1, 1, DateTimeKind.Utc), new DateTime(2020, 1, 1, 1, 1, 1, DateTimeKind.Utc).AddMilliseconds(678).TruncateMilliseconds());
			Assert.Equal(("DOM", "b\\c"), (UserDomainTools.GetDomain("DOM\\b\\c"), UserDomainTools.GetLogin("DOM\\b\\c")));
			Assert.True(UNCHelper.IsUncPath(@"\\server\share") && !UNCHelper.IsUncPath("relative"));
			Assert.True(EmailHelper.IsValidEmailAddress("a@b.example") && !EmailHelper.IsValidEmailAddress("not an address"));
			Exception seen = null;
			new ThrowingDisposable().DisposeSafe((d, e) => seen = e);
			Assert.IsType<InvalidOperationException>(seen);
			Assert.Equal(new DateTime(2020, 7, 1, 12, 0, 0, DateTimeKind.Utc), new DateTime(2020, 7, 1, 12, 0, 0).ConvertToUtcFromTimezone("UTC"));
			// The UK zone keeps its summer hour; where its Windows id is unknown, it is at least not read as UTC.
			var ukSummer = Record.Exception(() => Assert.Equal(new DateTime(2020, 7, 1, 11, 0, 0), new DateTime(2020, 7, 1, 12, 0, 0).ConvertToUtcFromTimezone("GMT Standard Time")));
			Assert.True(ukSummer == null || ukSummer is TimeZoneNotFoundException, ukSummer?.Message);
			Assert.Equal(typeof(VersionReader).Assembly.GetName().Version.ToString(), new VersionReader().GetVersion());

			var detail = ExceptionSerializationHelper.SerializeToExceptionDetail<object, Exception>(new Payload { Name = "n" }, m => new Exception(m));
			Assert.Equal("n", detail.DeserializeException<Payload>().Name);

			Assert.Equal("Take<TSource>(count)", ReflectionHelper.GetSignature(typeof(Enumerable).GetMethod("Take"), true));
			Assert.Equal("List<int>", ReflectionHelper.TypeName(typeof(List<int>)));
			Assert.Equal("KeyCollection<int,string>", ReflectionHelper.TypeName(typeof(Dictionary<int, string>.KeyCollection)));
			Assert.Contains(ReflectionHelper.GetPublicMethods(typeof(IList<int>)), m => m.Name == "GetEnumerator");
		}

		private class ThrowingDisposable : IDisposable
		{
			public void Dispose() => throw new InvalidOperationException();
		}

		[Fact]
		public void SignatureShowsOutParametersAndProtectedInternal()
		{
			var method = typeof(Sample).GetMethod("Split", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			Assert.Equal("protected internal static void Split(out int number, ref long rest)", ReflectionHelper.GetSignature(method));
		}

		[Fact]
		public void SemanticEventsGoToTheNamedLogger()
		{
			Assert.IsType<DisabledSemanticLogger>(SemanticLoggerFactory.Create("BelraRia.Tests.Tools.NoSuchLogger"));
			var repository = (Hierarchy)LogManager.GetRepository(typeof(SemanticLogger).Assembly);
			var logger = (Logger)repository.GetLogger("BelraRia.Tests.Tools.Semantic");
			var events = new MemoryAppender();
			logger.AddAppender(events);
			logger.Level = Level.All;
			repository.Configured = true;
			SemanticLoggerFactory.Create("BelraRia.Tests.Tools.Semantic").LogEvent(7, "Doc", "Export", 120);
			Assert.Equal("[7][Doc][Export][120][0]", events.GetEvents().Single().RenderedMessage);
		}

		private class RamLog : IComputerStatsSemanticLogger
		{
			public readonly List<long> Values = new List<long>();
			public void LogRam(long memoryUseMegabytes, string processName) => Values.Add(memoryUseMegabytes);
			public void LogCpuLoad(long cpuLoadPercent, string processName) { }
		}

		[Fact]
		public void UnchangedMemoryIsNotLoggedAgain()
		{
			// The writer's counters need Windows; its memory tick is driven directly.
			var writer = (SemanticLogCounterWriter)FormatterServices.GetUninitializedObject(typeof(SemanticLogCounterWriter));
			var log = new RamLog();
			var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			typeof(SemanticLogCounterWriter).GetField("logger", fields).SetValue(writer, log);
			typeof(SemanticLogCounterWriter).GetField("process", fields).SetValue(writer, Process.GetCurrentProcess());
			typeof(SemanticLogCounterWriter).GetField("lastMemoryUseValue", fields).SetValue(writer, -99L);
			var tick = typeof(SemanticLogCounterWriter).GetMethod("WriteLongCounterValues", fields);
			for (var i = 0; i < 3; i++) tick.Invoke(writer, new object[] { null });
			Assert.All(log.Values.Skip(1).Zip(log.Values, (next, previous) => Math.Abs(next - previous)), change => Assert.True(change > 5));
		}
	}
}
