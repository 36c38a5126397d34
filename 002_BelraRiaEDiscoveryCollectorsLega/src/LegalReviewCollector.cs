/*
 * Collects documents from legal review services for the chosen matters and search queries, and
 * also validates and refreshes the collector's settings. CollectFolder builds one
 * CollectionContext for each source, matter and query combination, all sharing one deduplicator.
 * It groups the contexts by service URL and runs the groups in parallel, handling each group's
 * contexts one after another. InitConnectionInfo must run before any client or storage is created,
 * because it picks the credentials and, unless factories were injected, builds both factories.
 * ValidateSettings and UpdateSettings use the Configuration security context and CollectFolder
 * uses Execution.
 */
using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using BelraRia.EDiscovery.Collectors.LegalReview.Util;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector;
using BelraRia.EDiscovery.Collectors.LegalReview.Settings;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;
using BelraRia.EDiscovery.Review.API.ClientLibrary;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
	public class LegalReviewCollector : CollectorBase, IUpdateableSettingsCollector
	{
		/// <summary>
		/// A single instance whose values are replaced by each InitConnectionInfo and InitSettings
		/// call, so every entry point reloads it from its own config first.
		/// </summary>
		private readonly LegalReviewCollectorSettings settings = new LegalReviewCollectorSettings();
		/// <summary>
		///     Scope: The current execution instance
		/// </summary>
		private CollectedDocumentsDeduplicator deduplicator;
		private static readonly ILog Logger = LogManager.GetLogger(typeof(LegalReviewCollector));

		/// <summary>
		/// Set by InitConnectionInfo unless injected through the second constructor; until then it
		/// is null.
		/// </summary>
		private Func<Uri, ILegalReviewClient> clientFactory;
		private Func<string, string, ILegalReviewDocumentsStorage> storageFactory;
		private readonly bool skipDependenciesInitialization;

		/// <summary>
		/// Leaves both factories null, so InitConnectionInfo must run before any client is
		/// requested.
		/// </summary>
		public LegalReviewCollector()
		{
		}

		/// <summary>
		/// Injected factories are kept as given, because the flag makes InitConnectionInfo return
		/// before it would overwrite them.
		/// </summary>
		public LegalReviewCollector(Func<Uri, ILegalReviewClient> clientFactory, Func<string, string, ILegalReviewDocumentsStorage> storageFactory)
		{
			this.clientFactory = clientFactory;
			this.storageFactory = storageFactory;
			skipDependenciesInitialization = true;
		}
		
		public override CollectorInfo Info => LegalReviewCollectorSettings.GetCollectorInfo();

		public override void CollectFolder(CollectingFolder collectingFolder, CancellationToken cancellationToken)
		{
			Logger.InfoFormat("CollectFolder - Start CollectFolder: DestinationDirectory = {0}", DestinationDirectory);

			// Connection info comes first so the factories and credentials exist before the
			// contexts that use them are built.
			InitConnectionInfo(collectingFolder.Settings, LrCollectorSecurityContext.Execution);
			settings.InitSettings(collectingFolder.Settings);

			Logger.Info($"CollectFolder - Settings OK");

			// A new deduplicator for each run, passed to every context below so they all share it.
			deduplicator = new CollectedDocumentsDeduplicator();

			var reviewCollectorsToRun = new List<CollectionContext>();
			// Two sources with 3 matters each and 2 queries give 2 × 3 × 2 = 12 contexts.
			foreach (LegalReviewSource lr in settings.LegalReviewSources.Items)
			{
				foreach (var matterId in lr.Matters)
				{
					foreach (Query query in settings.Queries.Queries)
					{
						var reviewCollector = new CollectionContext(matterId, query.RawQuery, lr.Uri, settings, deduplicator);
						reviewCollectorsToRun.Add(reviewCollector);
					}
				}
			}

			// Groups by the exact URL string, so two URLs that differ only in spelling form
			// separate groups.
			var groupedByServiceUrl = reviewCollectorsToRun.ToLookup(ctx => ctx.ReviewServiceUrl);

			// Different locations run concurrently up to the configured limit. Within one location
			// the contexts run in sequence, so each service sees one task at a time. The token
			// goes to each task, not to ParallelOptions.
			Parallel.ForEach(
			                 groupedByServiceUrl,
			                 new ParallelOptions {MaxDegreeOfParallelism = settings.PerformanceSettings.Locations_MaxDegreeOfParallelism},
			                 contextsForOneLocation =>
			                 {
				                 foreach (CollectionContext context in contextsForOneLocation)
				                 {
					                 new LegalReviewCollectorTask(
					                                               clientFactory(new Uri(context.ReviewServiceUrl)),
					                                               storageFactory(context.ReviewServiceUrl, DestinationDirectory),
					                                               context,
					                                               RaiseDocumentFound,
					                                               RaiseDocumentCollected,
					                                               RaiseCollectingError)
						                 .Execute(cancellationToken);
				                 }
			                 });

			// Runs only after every group has finished; an exception escaping a task leaves
			// Parallel.ForEach with an AggregateException and skips this event.
			RaiseCollectingFinished(new CollectingFinishedEventArgs());
		}

		/// <summary>
		/// Returns a short description of the selected sources and queries. Any failure, including
		/// the checks below, surfaces as a CollectorException that keeps only the message text.
		/// </summary>
		public override string ValidateSettings(Dictionary<string, string> config)
		{
			try
			{
				InitConnectionInfo(config, LrCollectorSecurityContext.Configuration);
				settings.InitSettings(config);

				// At least one source must have at least one matter selected.
				if (settings.LegalReviewSources.Items.Any(x => x.Matters.Any()) == false)
				{
					throw new CollectorException("Please select a source matter to collect from.");
				}

				// At least one query must have non-empty raw text.
				if (settings.Queries.Queries == null || settings.Queries.Queries.Any(x => !string.IsNullOrEmpty(x.RawQuery)) == false)
				{
					throw new CollectorException("Please specify what documents to collect by selecting a search query.");
				}

				var errors = new List<string>();

				var rawQueries = settings.Queries.Queries.SelectSafe(q => q.RawQuery).ToList();

				foreach (LegalReviewSource lr in settings.LegalReviewSources.Items)
				{
					// Sources without matters are skipped, so no client is created for them.
					if (lr.Matters.Count <= 0)
					{
						continue;
					}

					using (ILegalReviewClient client = clientFactory(new Uri(lr.Uri)))
					{
						// All of the source's matters and all queries are checked in one request.
						ValidateQueriesResponse result = client.ValidateQueries(new ValidateQueriesRequest(lr.Matters, rawQueries));

						foreach (var queryError in result.InvalidQueries.NullSafe())
						{
							errors.Add(queryError.Query);
							Logger.Error($"Invalid query: {queryError.Query}. Positions: {string.Join(", ", queryError.ErrorOffsets)}. Messages: {string.Join(", ", queryError.ErrorMessages)}");
						}
					}
				}

				// Errors from every source are gathered before throwing, so the message lists all
				// invalid queries; a query rejected by two sources appears twice.
				if (errors.IsNullOrEmpty() == false)
				{
					var errorQueries = string.Join("\r\n", errors);
					throw new CollectorException($"Failed to initialize following queries: \r\n\r\n{errorQueries}\r\n\r\nProbably your queries are out of date with recent changes in matters selection or security.");
				}
				// Each source with matters adds an entry such as "uri#m1|m2?q=<hash>; ", where the
				// hash comes from the comma-joined query texts.
				var sb = new StringBuilder();
				foreach (LegalReviewSource lr in settings.LegalReviewSources.Items.Where(x => x.Matters != null && x.Matters.Count > 0))
				{
					sb.Append(lr.Uri);
					sb.Append("#");
					sb.Append(string.Join("|", lr.Matters));
					sb.Append("?q=");
					sb.Append(string.Join(", ", settings.Queries.Queries.Select(q => q.RawQuery)).GetHashCode());
					sb.Append("; ");
				}
				return $"BelraRia LegalReview: {sb}";
			}
			catch (Exception e)
			{
				throw new CollectorException(e.Message);
			}
		}

		/// <summary>
		/// Credential rule: token credentials are used only when service impersonation is off and a
		/// token is present; otherwise the process's default network credentials are used. The
		/// token is parsed before the injection check, so a malformed token fails even when
		/// factories were injected.
		/// </summary>
		private void InitConnectionInfo(Dictionary<string, string> config, LrCollectorSecurityContext collectorSecurityContext)
		{
			settings.InitConnectionInfo(config);

			bool useTokenCredentials = settings.ImpersonateServiceUser == false && settings.ImpersonationSecurityToken.IsNotNullOrEmpty();
			LrCollectorSecurityToken token = null;
			NetworkCredential credentials;
			if (useTokenCredentials)
			{
				token = CryptoSerializer.Parse<LrCollectorSecurityToken>(settings.ImpersonationSecurityToken);

				credentials = new NetworkCredential(token.UserName, token.Password, token.Domain);
			}
			else
			{
				credentials = CredentialCache.DefaultNetworkCredentials;
			}
			
			// Skips only the factory assignment; the settings and credentials above are still
			// refreshed.
			if (skipDependenciesInitialization)
			{
				return;
			}

			clientFactory = serviceUrl =>
			                {
				                // Impersonation of the hosting service account applies only while
				                // the settings are being configured; during execution the client
				                // runs under the current thread identity or the stored token
				                // credentials. The client is handed out in a proxy that impersonates
				                // around each service call, and the using block undoes the
				                // impersonation once the client exists.
				                Amib.Threading.Func<IDisposable> impersonate = () => ImpersonateUnderServiceAccountIfRequired(settings.ImpersonateServiceUser && collectorSecurityContext == LrCollectorSecurityContext.Configuration);

				                using (impersonate())
				                {
					                if (useTokenCredentials)
					                {
						                Logger.Info($"Using specified credentials: {token.Domain}\\{token.UserName}");
					                }
					                else
					                {
						                Logger.Info($"Using DefaultNetworkCredentials of account " + Thread.CurrentPrincipal.Identity.Name);
					                }

					                // The configured timeout is in seconds. The proxy receives the
					                // impersonation delegate, so it can apply the same rule to
					                // each call.
					                return new LegalReviewClientDecoratorProxy(LegalReviewClient.Create(serviceUrl, credentials, TimeSpan.FromSeconds(settings.PerformanceSettings.WebRequestTimeout)), impersonate);
				                }
			                };

			// Storage uses the same credentials but never impersonates the hosting service
			// account.
			storageFactory = (serviceUrl, destinationDir) => new LegalReviewDocumentsStorage(destinationDir, serviceUrl, credentials);
		}

		/// <summary>
		/// Returns a no-op disposable when impersonation is not needed, so callers can always wrap
		/// it in a using block.
		/// </summary>
		private static IDisposable ImpersonateUnderServiceAccountIfRequired(bool required)
		{
			if (!required)
			{
				return new DummyIDisposable();
			}

			return System.Web.Hosting.HostingEnvironment.Impersonate();
		}

		/// <summary>
		///     Returns updated copies of <see cref="SettingInfo" /> - <see cref="string" /> pairs.
		///     The <see cref="SettingInfo" /> property is a copy of relevant setting values with updated possible values.
		///     The assignment of the updated copies of possible values happens, because we cannot
		///     retrieve the matters within search results without having credentials to connect with
		///     to the Data source.
		/// </summary>
		/// <param name="currentSettings"></param>
		/// <returns></returns>
		public Dictionary<SettingInfo, string> UpdateSettings(Dictionary<SettingInfo, string> currentSettings, Dictionary<string, string> dynamicSettingValues)
		{
			// The SettingInfo keys are changed in place (Flags, PossibleValues) and then copied
			// with their values into a new dictionary, so the caller's keys see the changes too.
			var updatedSettings = new Dictionary<SettingInfo, string>();

			InitConnectionInfo(currentSettings.ToDictionary(kv => kv.Key.Name, kv => kv.Value), LrCollectorSecurityContext.Configuration);

			// SingleOrDefault throws if two settings share this name. When the setting is missing,
			// the default pair's Key is null, which selects an empty source list.
			KeyValuePair<SettingInfo, string> legalReviewSource = currentSettings.SingleOrDefault(s => s.Key.Name == Constants.LegalReviewSources);
			var legalReviewValues = (legalReviewSource.Key == null) ? new LegalReviewSourceList{Items = new List<LegalReviewSource>()} : LegalReviewSourceList.CreateFromXml(legalReviewSource.Value);

			foreach (KeyValuePair<SettingInfo, string> kv in currentSettings)
			{
				// The token is only read when service impersonation is off, so its field is
				// disabled while impersonation is on.
				if (kv.Key.Name == Constants.ImpersonationSecurityToken)
				{
					if (settings.ImpersonateServiceUser)
					{
						kv.Key.Flags |= SettingFlags.Disabled;
					}
					else
					{
						kv.Key.Flags &= ~SettingFlags.Disabled;
					}
				}

				if (kv.Key.Name == Constants.LegalReviewSources)
				{
					// The source selector is enabled only if at least one source is
					// user-selectable; the matter list is then fetched live.
					if (legalReviewValues.Items.Count == 0 || legalReviewValues.Items.All(x => !x.IsUserSelectable))
					{
						kv.Key.Flags |= SettingFlags.Disabled;
					}
					else
					{
						kv.Key.Flags &= ~SettingFlags.Disabled;
						kv.Key.PossibleValues = this.GetLegalReviewSourcesPossibleValues(legalReviewValues);
					}
				}

				if (kv.Key.Name == Constants.Queries)
				{
					// Queries stay disabled until some source has a matter selected; otherwise
					// available queries are fetched live.
					if (legalReviewValues.Items.Count == 0 || legalReviewValues.Items.Any(x => x.Matters != null && x.Matters.Count > 0) == false)
					{
						kv.Key.Flags |= SettingFlags.Disabled;
					}
					else
					{
						kv.Key.Flags &= ~SettingFlags.Disabled;
						kv.Key.PossibleValues = this.GetAvailableQueries(legalReviewValues);
					}
				}
				updatedSettings.Add(kv.Key, kv.Value);
			}
		
			return updatedSettings;
		}

		/// <summary>
		/// Works in two passes. The first fetches every matter's definition; the second asks each
		/// source for queries limited to the fields common to all those matters. A failing source
		/// is logged and skipped in either pass. If a source's first pass fails part-way, First
		/// below may find no matching matter and throw, which drops that source's queries.
		/// </summary>
		private List<DataPair<string, string>> GetAvailableQueries(LegalReviewSourceList sources)
		{
			var queriesInfo = new List<DataPair<string, string>>();

			var matters = new Dictionary<string, List<MatterDefinition>>();
			foreach (var lr in sources.Items)
			{
				try
				{
					matters[lr.Uri] = new List<MatterDefinition>();
					using (ILegalReviewClient client = clientFactory(new Uri(lr.Uri)))
					{
						foreach (var matterId in lr.Matters)
						{
							MatterDefinition matter = client.GetMatterDefinition(matterId);
							matters[lr.Uri].Add(matter);
						}
					}
				}
				catch (Exception e)
				{
					Logger.Error(e);
				}
			}

			// Matter A with fields {Date, Author} and matter B with {Date, Subject} give {Date}.
			var intersectingFieldNames = GetFieldsIntersection(matters.Values.SelectMany(m => m).Select(x => x.Fields).Select(x => x.Select(f => f.FieldName)));

			foreach (var lr in sources.Items)
			{
				try
				{
					using (ILegalReviewClient client = clientFactory(new Uri(lr.Uri)))
					{
						var queryResult = client.GetQueries(new GetQueriesRequest(lr.Matters, new FieldsCriteria(false, intersectingFieldNames)));
						foreach (var matterResult in queryResult.ResultPerMatter)
						{
							string matterName = matters[lr.Uri].First(m => m.MatterId == matterResult.Key).MatterName;
							foreach (var queryInfo in matterResult.Value)
							{
								var queryFilterDefinition = new QuerySelectorItem(
								                                                  lr.Uri,
								                                                  matterName,
								                                                  queryInfo.Query,
								                                                  queryInfo.QueryUri.ToString(),
															                      queryInfo.IsSaved,
															                      queryInfo.SavedName,
								                                                  queryInfo.Timestamp);
								// The query text is the display label and the serialized selector
								// item is the stored value.
								queriesInfo.Add(new DataPair<string, string>(queryFilterDefinition.Query, queryFilterDefinition.Serialize()));
							}
						}
					}
				}
				catch (Exception e)
				{
					Logger.Error(e);
				}
			}
			return queriesInfo;
		}

		/// <summary>
		///     Returns only fields that are present in all matters.
		/// </summary>
		/// <param name="allFields"></param>
		/// <returns></returns>
		public static List<string> GetFieldsIntersection(IEnumerable<IEnumerable<string>> allFields)
		{
			// Aggregate needs at least one sequence, so the empty case returns early.
			if (allFields.IsNullOrEmpty())
			{
				return new List<string>();
			}

			// Intersects the sequences pairwise from left to right. A single sequence yields just
			// its own distinct names.
			return allFields.Aggregate((x, y) => x.Intersect(y)).Distinct().ToList();
		}

		private List<DataPair<string, string>> GetLegalReviewSourcesPossibleValues(LegalReviewSourceList settingValue)
		{
			var possibleValues = new List<DataPair<string, string>>();
			// Sources that are not user-selectable contribute no possible values.
			foreach (LegalReviewSource source in settingValue.Items.Where(x => x.IsUserSelectable).ToList())
			{
				try
				{
					List<MatterSelectorItem> itemValues;
					using (ILegalReviewClient client = clientFactory(new Uri(source.Uri)))
					{
						itemValues =
							client.GetMatters().Select(x => new MatterSelectorItem(x.Id, x.Name)).ToList();
					}

					foreach (MatterSelectorItem itemValue in itemValues)
					{
						// Each matter is keyed by its source URI, so the UI can group matters by
						// source.
						possibleValues.Add(new DataPair<string, string>(source.Uri, itemValue.Serialize()));
					}
				}
				catch (Exception e)
				{
					Logger.Error(e);
				}
			}
			return possibleValues;
		}

		/// <summary>
		/// Only Configuration allows impersonation of the hosting service account, and only when
		/// ImpersonateServiceUser is set.
		/// </summary>
		public enum LrCollectorSecurityContext
		{
			Configuration = 0,
			Execution = 1
		}
	}
}
