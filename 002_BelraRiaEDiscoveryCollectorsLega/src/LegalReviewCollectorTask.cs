/*
 * Runs one collection pass over a legal-review matter. It loads the matter definition, creates a
 * document snapshot for the configured query, then reads that snapshot page by page and streams
 * the records through a four-stage dataflow pipeline. In that pipeline, records become documents
 * grouped by family, each document is offered to the document-found callback, its files are copied
 * to local storage, and it is handed to the document-collected callback. Paging state, counters,
 * requested fields and the snapshot id live on the instance, and Execute sets or resets them
 * before the pipeline starts. A failure or cancellation is wrapped and reported once through the
 * error callback after the client is released.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Web.Script.Serialization;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Dataflow;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Common.Workflow;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;
using BelraRia.EDiscovery.Review.API.ClientLibrary;
using Document = BelraRia.EDiscovery.Processors.Interface.Document;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class LegalReviewCollectorTask
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LegalReviewCollectorTask));
        private readonly ILegalReviewClient client;
        private readonly ILegalReviewDocumentsStorage destination;
        private readonly CollectionContext context;
        private readonly Action<DocumentFoundEventArgs> raiseDocumentFound;
        private readonly Action<NewDocumentCollectedEventArgs> raiseDocumentCollected;
        private readonly Action<ErrorCollectingEventArgs> raiseCollectingError;
        /// <summary>
        /// Lower-cased, de-duplicated field names sent with every page request. CheckResponseFields
        /// compares each response against this array position by position, so its order matters.
        /// </summary>
        private string[] requestFields;
        /// <summary>
        /// Set by CreateSnapshotAndInitContext; every GetDocuments call pages through this
        /// snapshot.
        /// </summary>
        private long snapshotId;
        /// <summary>
        /// Offset of the next page. It is the total number of records actually returned so far, not
        /// the sum of the page sizes requested.
        /// </summary>
        private long recordsLoadedCount;
        /// <summary>
        /// Page counter whose parity picks the page size in ReadDataNextPage. It is incremented
        /// while the page start is logged.
        /// </summary>
        private int pageIndex;
        /// <summary>
        /// Updated with Interlocked because DocumentCollected may run on several threads at once.
        /// </summary>
        private long collected;
        private long skipped;
        private long found;
        /// <summary>
        /// Field-name-to-index map that CheckResponseFields rebuilds from each response and that
        /// CollectDocuments passes to RecordReader.
        /// </summary>
        private Dictionary<string, int> fieldsMap;

        /// <summary>
        /// Only stores the collaborators and callbacks; no work or remote call happens until
        /// Execute.
        /// </summary>
        internal LegalReviewCollectorTask(
            ILegalReviewClient client,
            ILegalReviewDocumentsStorage destination,
            CollectionContext context,
            Action<DocumentFoundEventArgs> raiseDocumentFound,
            Action<NewDocumentCollectedEventArgs> raiseDocumentCollected,
            Action<ErrorCollectingEventArgs> raiseCollectingError)
        {
            this.client = client;
            this.destination = destination;
            this.context = context;
            this.raiseDocumentFound = raiseDocumentFound;
            this.raiseDocumentCollected = raiseDocumentCollected;
            this.raiseCollectingError = raiseCollectingError;
        }

        /// <summary>
        /// Runs the whole collection on the calling thread and returns after the pipeline has
        /// drained or stopped. Errors raised while collecting are passed to raiseCollectingError
        /// rather than thrown.
        /// </summary>
        public void Execute(CancellationToken cancellationToken)
        {
            var stopWatch = Stopwatch.StartNew();
            var taskID = Guid.NewGuid();
            Logger.Info($"Started LegalReviewCollectorTask {taskID}");

            Exception exception = null;
            try
            {
                // Must run first: it fills the matter context and sets snapshotId, which every
                // page request uses. The context is serialized after it, so the log shows the
                // settings actually in effect.
                CreateSnapshotAndInitContext(cancellationToken);

                Logger.Info("Actual task settings:");
                Logger.Info(new JavaScriptSerializer().Serialize(context));

                requestFields = GetFieldsToRequest();
                // Reset here so each run starts at offset 0 and page 0 with zero totals.
                recordsLoadedCount = 0;
                collected = 0;
                skipped = 0;
                found = 0;
                pageIndex = 0;

                PerformCollectionWithBlocks(cancellationToken);
                Logger.Info($"Collection completed! Collected:{collected}, skipped:{skipped}");
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is logged at Info level, but it is still reported to the caller as
                // a CollectorException.
                Logger.Info("Cancellation requested");
                exception = new CollectorException("Cancellation requested", ex);
            }
            catch (Exception ex)
            {
                // Catches every other failure, including a faulted pipeline that surfaces through
                // the wait in PerformCollectionWithBlocks.
                var errorMessage = "Exception caught while collecting query '" + context.Query + "'";
                Logger.Error(errorMessage, ex);
                LogExceptionChain(ex);
                exception = new CollectorException(errorMessage, ex);
            }
            finally
            {
                // Runs on every path, before the error callback is raised.
                client.CloseOrAbort();
                client.DisposeSafe();
            }

            if (exception != null)
            {
                // Raised at most once per run, because only one of the catch blocks can have set
                // exception.
                raiseCollectingError(new ErrorCollectingEventArgs { Exception = exception });
            }

            Logger.Info($"Finished LegalReviewCollectorTask {taskID} in {(long)stopWatch.Elapsed.TotalSeconds} sec");
        }

        /// <summary>
        /// Wires extractor → found → copy → collect blocks, pumps pages into the head block and
        /// blocks until the pipeline finishes.
        /// </summary>
        private void PerformCollectionWithBlocks(CancellationToken cancellationToken)
        {
            // A single degree of parallelism means CollectDocuments works on one page at a time,
            // so its family grouping and the deduplicator calls never run concurrently.
            var recordsExtractorBlock = new TransformManyBlock<GetDocumentsResponse, CollectedDocument>(CollectDocuments
                , new ExecutionDataflowBlockOptions
                {
                    MaxDegreeOfParallelism = 1,
                    BoundedCapacity = 1,
                    CancellationToken = cancellationToken
                });

            // DocumentFound runs with the configured parallelism and returns null for documents
            // the found callback rejects.
            var docFoundBlock = new TransformBlock<CollectedDocument, NewDocumentCollectedEventArgs>(DocumentFound, new ExecutionDataflowBlockOptions
            {
                MaxDegreeOfParallelism = context.GlobalSettings.PerformanceSettings.DocumentFound_MaxDegreeOfParallelism,
                BoundedCapacity = context.GlobalSettings.PerformanceSettings.DocumentFound_BoundedCapacity,
                CancellationToken = cancellationToken
            });

            var copyFilesBlock = new TransformBlock<NewDocumentCollectedEventArgs, NewDocumentCollectedEventArgs>(args => { return CopyFiles(args, cancellationToken); }, new ExecutionDataflowBlockOptions
            {
                MaxDegreeOfParallelism = context.GlobalSettings.PerformanceSettings.CopyFiles_MaxDegreeOfParallelism,
                BoundedCapacity = context.GlobalSettings.PerformanceSettings.CopyFiles_BoundedCapacity,
                CancellationToken = cancellationToken
            });

            var docCollectBlock = new ActionBlock<NewDocumentCollectedEventArgs>(DocumentCollected, new ExecutionDataflowBlockOptions
            {
                MaxDegreeOfParallelism = context.GlobalSettings.PerformanceSettings.DocumentCollect_MaxDegreeOfParallelism,
                BoundedCapacity = context.GlobalSettings.PerformanceSettings.DocumentCollect_BoundedCapacity,
                CancellationToken = cancellationToken
            });

            recordsExtractorBlock.LinkToWithDoublePropagation(docFoundBlock);
            // Dataflow offers each output to the links in the order they were created, and the
            // first link whose predicate accepts wins. Nulls from skipped documents are discarded
            // first, which also keeps the next predicate from dereferencing null.
            docFoundBlock.LinkToPropogated(DataflowBlock.NullTarget<NewDocumentCollectedEventArgs>(), d => d == null);
            // Documents that already carry an exception skip copying and go straight to
            // DocumentCollected. A plain LinkTo does not propagate completion, so
            // docCollectBlock's completion is left to the link from copyFilesBlock.
            docFoundBlock.LinkTo(docCollectBlock, d => d.Exception != null);
            // Takes everything not caught above, that is, successful documents the callback chose
            // to collect.
            docFoundBlock.LinkToWithDoublePropagation(copyFilesBlock);
            copyFilesBlock.LinkToWithDoublePropagation(docCollectBlock);

            // The timer callback logs each block's queue counts and process memory and CPU
            // figures; it is given a 20-second and a one-minute span and is disposed when this
            // using ends.
            using (TimerHelper.SetTimer(() =>
            {
                var p = Process.GetCurrentProcess();
                Logger.Info("\r\n---------EXECUTION INFO-----------------" +
                    $"\r\n recordsExtractorBlock In={recordsExtractorBlock.InputCount}, Out={recordsExtractorBlock.OutputCount}" +
                    $"\r\n docFoundBlock         In={docFoundBlock.InputCount}, Out={docFoundBlock.OutputCount}" +
                    $"\r\n copyFilesBlock        In={copyFilesBlock.InputCount}, Out={copyFilesBlock.OutputCount}" +
                    $"\r\n docCollectBlock       In={docCollectBlock.InputCount}" +
                    $"\r\n " +
                    $"\r\n WorkingSet64              ={p.WorkingSet64}" +
                    $"\r\n VirtualMemorySize64       ={p.VirtualMemorySize64}" +
                    $"\r\n PrivateMemorySize64       ={p.PrivateMemorySize64}" +
                    $"\r\n GC.GetTotalMemory         ={GC.GetTotalMemory(false)}" +
                    $"\r\n PeakWorkingSet64          ={p.PeakWorkingSet64}" +
                    $"\r\n PeakVirtualMemorySize64   ={p.PeakVirtualMemorySize64}" +
                    $"\r\n NonpagedSystemMemorySize64={p.NonpagedSystemMemorySize64}" +
                    $"\r\n PagedSystemMemorySize64   ={p.PagedSystemMemorySize64}" +
                    $"\r\n PagedMemorySize64         ={p.PagedMemorySize64}" +
                    $"\r\n HandleCount               ={p.HandleCount}" +
                    $"\r\n TotalProcessorTime        ={p.TotalProcessorTime}" +
                    $"\r\n UserProcessorTime         ={p.UserProcessorTime}" +
                    $"\r\n PrivilegedProcessorTime   ={p.PrivilegedProcessorTime}" +
                    "\r\n ----------------------------------------------------");
            }, TimeSpan.FromSeconds(20), TimeSpan.FromMinutes(1)))
            {
                try
                {
                    GetDocumentsResponse data;
                    int batchSize;
                    // The loop stops on the first short page. With batchSize 500 and 320 records
                    // returned, no further page is requested. A page of exactly batchSize records
                    // triggers one more request, which may return zero records; that empty page is
                    // still sent.
                    do
                    {
                        data = ReadDataNextPage(cancellationToken, out batchSize);
                        // Waiting on SendAsync applies back-pressure, so no new page is fetched
                        // while the pipeline is full. A declined page means the pipeline has
                        // faulted, so no further page is fetched and the fault surfaces below.
                        var sent = recordsExtractorBlock.SendAsync(data, cancellationToken);
                        sent.Wait(cancellationToken);
                        if (!sent.Result)
                            break;
                    } while (data.Records.Length >= batchSize);
                }
                catch (Exception ex)
                {
                    Logger.Error("Error happened during records extraction", ex);
                    throw;
                }
                finally
                {
                    // On cancellation the head is not completed. Instead the wait covers all four
                    // blocks, which end through the token they were built with.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        var p = Task.WhenAll(recordsExtractorBlock.Completion, docFoundBlock.Completion, copyFilesBlock.Completion, docCollectBlock.Completion);
                        ExecutionHelper.WaitCancelled(p);
                    }
                    else
                    {
                        // Completing the head lets completion flow down the links. Waiting on the
                        // last block waits for every document to be handled, and Wait throws if
                        // any block faulted, so Execute reports the failure.
                        recordsExtractorBlock.Complete();
                        docCollectBlock.Completion.Wait();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the matter definition into the context, maps the family setting, and requests a
        /// snapshot for the query under retry.
        /// </summary>
        private void CreateSnapshotAndInitContext(CancellationToken cancellationToken)
        {
            var matterDefinition = client.GetMatterDefinition(context.MatterId);
            context.InitMatterContext(matterDefinition);

            // Any FamilyCollectionMode value not listed in the switch keeps this Full default.
            ExpandFamilyMode famMode = ExpandFamilyMode.Full;
            switch (context.GlobalSettings.FamilyMode)
            {
                case FamilyCollectionMode.NoFamily:
                    famMode = ExpandFamilyMode.None;
                    break;
                case FamilyCollectionMode.WithChildren:
                    famMode = ExpandFamilyMode.ToChildren;
                    break;
                case FamilyCollectionMode.WithParents:
                    famMode = ExpandFamilyMode.ToParent;
                    break;
                case FamilyCollectionMode.EntireFamily:
                    famMode = ExpandFamilyMode.Full;
                    break;
            }
            Logger.Info(string.Format("Family mode: {0}", famMode));


            // When cancellation is already requested, the snapshot call is skipped, and the throw
            // below turns that into OperationCanceledException for Execute.
            if (!cancellationToken.IsCancellationRequested)
            {
                Logger.Info("Creating snapshot for query: '" + context.Query + "'");
                var snapshotResponse = RetryIfAny(() => client.GetSnapshot(context.MatterId, context.Query, famMode), cancellationToken);
                snapshotId = snapshotResponse.SnapshotId;
                Logger.Info($"Documents snapshot id: {snapshotId}");
            }

            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Requests the next page at offset recordsLoadedCount, validates its field list and
        /// advances the offset. The requested size goes out through batchSize so the caller can
        /// detect a short page.
        /// </summary>
        private GetDocumentsResponse ReadDataNextPage(CancellationToken token, out int batchSize)
        {
            batchSize = context.GlobalSettings.PerformanceSettings.ResultPageSize;
            // Even pages request DocumentPages_BufferRecordsCount records and odd pages request
            // ResultPageSize. For example, with 1000 and 200: page 0 asks for 1000 at offset 0,
            // and if all 1000 come back, page 1 asks for 200 at offset 1000.
            if (pageIndex % 2 == 0)
                batchSize = context.GlobalSettings.PerformanceSettings.DocumentPages_BufferRecordsCount;

            Logger.Info(string.Format("Load documents started, page#{0} paging:[{1}-{2}]", pageIndex++, recordsLoadedCount, recordsLoadedCount + batchSize));
            // C# forbids capturing an out parameter in a lambda, so the size is copied to a local.
            var requestBatchSize = batchSize; //copy to another variable for lambda execution
            var documentsResponse = RetryIfAny(() =>
            {
                // For pages of 10000 records or more, a full collection is forced before each
                // attempt, including retries, and once more after the response arrives.
                if (requestBatchSize >= 10000)
                    GC.Collect();
                return client.GetDocuments(context.MatterId, snapshotId, requestFields, requestBatchSize, recordsLoadedCount);
            }, token);
            if (requestBatchSize >= 10000)
                GC.Collect();
            // Both checks throw on a mismatch. The exception ends the page loop, and after the
            // pipeline drains it reaches Execute as a collection error.
            CheckResponseFields(documentsResponse.Fields);
            CheckCollectFields(documentsResponse.Fields, context.FieldsToCollect);
            Logger.Info(string.Format("Load documents completed, count: {0}, paging:[{1}-{2}]", documentsResponse.Records.Length, recordsLoadedCount, recordsLoadedCount + batchSize));
            // A short page moves the offset only by the records it actually held.
            recordsLoadedCount += documentsResponse.Records.Length;
            return documentsResponse;
        }

        /// <summary>
        /// Turns one page of records into documents: it builds metadata for each record, drops
        /// duplicates, nests children under their family root and returns roots, loose documents
        /// and failures in that order.
        /// </summary>
        private IEnumerable<CollectedDocument> CollectDocuments(GetDocumentsResponse documentsResponse)
        {
            var processed = new List<CollectedDocument>();
            foreach (var record in documentsResponse.Records)
            {
                // Out arguments write straight to this local, so if building throws after
                // assigning the id, the failed document keeps it; otherwise it carries 0.
                long originalId = 0;
                CollectedDocument processedDocument;
                try
                {
                    processedDocument = MetaDataBuilderHelper.BuildDocumentMetadata(new RecordReader(record, fieldsMap, context), out originalId);
                }
                catch (Exception ex)
                {
                    Logger.Info(string.Format("Doc collection failed, original id={0}", originalId));
                    processedDocument = CollectedDocument.CreateFailed(originalId, ex);
                }
                // Records for which the builder returns null are dropped without a trace.
                if (processedDocument != null)
                    processed.Add(processedDocument);
            }

            // Each document is collected once per collection source: those already collected are
            // dropped here, before the family grouping, and every other one is registered.
            var successfullyCollected = processed.Where(d => d.IsCollectedSuccessfully
                && !context.Deduplicator.CheckIfDocumentWasCollected(d.OriginalId, context.CollectionSourceKey)).ToList();
            var failedCollected = processed.Where(d => !d.IsCollectedSuccessfully);
            // Only roots present in this page collect children. If root 7 and documents 8 and 9
            // with source family 7 share a page, 8 and 9 end up inside 7. A document whose root
            // arrived in another page is emitted on its own.
            var familyRoots = successfullyCollected.Where(d => d.IsFamilyRoot).ToList();
            var sourceFamilies = new HashSet<long>();
            foreach (var familyRoot in familyRoots)
            {
                sourceFamilies.Add(familyRoot.OriginalId);

                // The full successful list is scanned once per root, and the root itself is
                // excluded by id.
                var childDocuments = successfullyCollected.Where(d => d.OriginalId != familyRoot.OriginalId && d.OriginalSourceFamily == familyRoot.OriginalId).Cast<Document>().ToList();
                if (childDocuments.Count > 0)
                {
                    familyRoot.ChildDocuments.AddRange(childDocuments);
                }
            }
            // Documents whose source family matches a root in this page are emitted only as that
            // root's children, which keeps them from passing through the pipeline twice.
            var nonFamilyNonRoots = successfullyCollected.Where(d => !sourceFamilies.Contains(d.OriginalSourceFamily));

            return familyRoots.Concat(nonFamilyNonRoots).Concat(failedCollected);
        }

        /// <summary>
        /// Failed documents pass through with their exception, so the exception link routes them to
        /// DocumentCollected. Rejected documents return null and are discarded by the null link.
        /// </summary>
        private NewDocumentCollectedEventArgs DocumentFound(CollectedDocument document)
        {
            if (!document.IsCollectedSuccessfully)
            {
                Logger.Info(string.Format("Doc found failed, original id={0}", document.OriginalId));
                return new NewDocumentCollectedEventArgs(document) { Exception = document.CollectionException };
            }

            Logger.Debug(string.Format("Found document #{0}, original id={1}", found++, document.OriginalId));

            // The found callback decides, through CollectDocument, whether this document is copied
            // and collected.
            if (IsCollectionNeeded(document))
            {
                return new NewDocumentCollectedEventArgs(document);
            }
            else
            {
                Logger.Info(string.Format("Skipped document - not needed, original id={0}", document.OriginalId));
                skipped++;
                return null;
            }
        }

        /// <summary>
        /// Copies the document's files, and those of its children, to local storage, and returns
        /// the same args so the document continues to the collect block.
        /// </summary>
        private NewDocumentCollectedEventArgs CopyFiles(NewDocumentCollectedEventArgs args, CancellationToken token)
        {
            try
            {
                CopyFilesToLocalLocation(args.Document, token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so it stops the pipeline instead of being stored as a
                // per-document error.
                throw;
            }
            catch (Exception ex)
            {
                var document = (CollectedDocument)args.Document;
                var errMessage = string.Format("Exception caught while collecting document, original id={0}", document.OriginalId);
                Logger.Error(errMessage, ex);
                // Any other failure is attached to args, so the document still reaches
                // DocumentCollected and is reported together with its error.
                args.Exception = ex;
            }
            return args;
        }

        /// <summary>
        /// Last stage: it hands each document to the collected callback and counts it.
        /// </summary>
        private void DocumentCollected(NewDocumentCollectedEventArgs args)
        {
            var document = (CollectedDocument)args.Document;

            try
            {
                raiseDocumentCollected(args);
                // Counted even when args carries an exception, so collected includes documents
                // reported with errors. A document is not counted if the callback throws.
                Interlocked.Increment(ref collected);
                if (args.Exception != null)
                {
                    Logger.Error(string.Format("Document with original id={0} was collected with error", document.OriginalId), args.Exception);
                }
            }
            catch (Exception ex)
            {
                var errMessage = string.Format("Exception caught while collecting document, original id={0}", document.OriginalId);
                Logger.Error(errMessage, ex);
            }
        }

        /// <summary>
        /// Wraps a remote call in Retry.IfAny with int.MaxValue attempts and the configured
        /// RetryTotalInMinutes span. Between failed attempts it sleeps for RetryIntervalInSeconds.
        /// </summary>
        private T RetryIfAny<T>(Func<T> callAction, CancellationToken token)
        {
            return Retry.IfAny(() =>
            {
                return callAction();
            }, token, int.MaxValue, TimeSpan.FromMinutes(context.GlobalSettings.PerformanceSettings.RetryTotalInMinutes), (ex, attempt) =>
            {
                // Thread.Sleep blocks the pipeline or calling thread and is not cut short by the
                // token.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(context.GlobalSettings.PerformanceSettings.RetryIntervalInSeconds));
            });
        }

        private string[] GetFieldsToRequest()
        {
            // Well-known fields come first, with empty names dropped. Collect fields that are not
            // internal properties follow. All names are trimmed and lower-cased before Distinct,
            // so " Name" and "name" collapse into one entry.
            var fieldsToRequest = new[]
            {
                context.WellKnownFields.Id,
                context.WellKnownFields.Family,
                context.WellKnownFields.MimeType,
                context.WellKnownFields.MimeTypeAndPath,
                context.WellKnownFields.Name,
                context.WellKnownFields.Extension,
                context.WellKnownFields.Parent,
                context.WellKnownFields.Path,
                context.WellKnownFields.ExtractionPath,
                context.WellKnownFields.ExtractionPathMimeTypes,
                context.WellKnownFields.SourcePath,
                context.WellKnownFields.SourceFamily,
                context.WellKnownFields.SourceExtractionPath,
                context.WellKnownFields.SourceExtractionPathMimeTypes
            }
            .WhereNot(s => s.IsNullOrEmpty())
            .Concat(context.FieldsToCollect.Select(s => s.FieldName).Where(k => !RecordReader.IsInternalPropName(k)))
            .Select(f => f.Trim().ToLower())
            .Distinct()
            .ToArray();
            return fieldsToRequest;
        }

        /// <summary>
        /// Requires the response to list exactly the requested fields, in the same order and
        /// regardless of case, because records are read by position.
        /// </summary>
        private void CheckResponseFields(string[] responseFields)
        {
            if (responseFields.Length != requestFields.Length)
            {
                throw new Exception("Response fields are different from requested fields. Requested: " + string.Join(", ", requestFields) + ", Response: " + string.Join(", ", responseFields));
            }
            for (int i = 0; i < responseFields.Length; i++)
            {
                var respField = responseFields[i].ToLower();
                var requestedField = requestFields[i].ToLower();
                if (respField != requestedField)
                {
                    throw new Exception(string.Format("Response fields at index {0} is different from requested field. Requested: {1}, Response: {2}", i, requestedField, respField));
                }
            }
            // Rebuilt from every validated response, so fieldsMap always matches the latest page's
            // field order.
            fieldsMap = RecordReader.InitFieldsMap(responseFields);
        }

        private void CheckCollectFields(string[] documentsResponseFields, List<CollectedFieldInfo> contextFieldsToCollect)
        {
            // Only fields that came back in the response are checked. Two of them with the same
            // CollectionAlias would overwrite each other, so this throws. Names are compared
            // without regard to case.
            var filteredCollectorFields = contextFieldsToCollect.Where(x => documentsResponseFields.Contains(x.FieldName, StringComparer.OrdinalIgnoreCase)).GroupBy(x => x.CollectionAlias).ToList();
            // For example, if 'from' and 'sender' both use alias 'author', the message reads
            // "'from', 'sender' used alias 'author'".
            var identicalAliases = filteredCollectorFields.Where(x => x.Count() > 1);
            if (identicalAliases.Any())
            {
                var fieldsWithIdenticalAliases = identicalAliases.Select(x => String.Join(", ", x.Select(v => $"'{v.FieldName}'")) + $" used alias '{x.Key}'");
                throw new Exception("Some of the fields used identical aliases. " +
                    string.Join("; ", fieldsWithIdenticalAliases) + ". It's possible to add some of the fields to the 'IgnoredFields' list in the configuration file. Please fix this before collecting.");
            }
        }

        /// <summary>
        /// A null document returns false without raising the found callback. Otherwise the
        /// callback's CollectDocument flag decides.
        /// </summary>
        private bool IsCollectionNeeded(CollectedDocument document)
        {
            if (document == null)
                return false;

            var args = new DocumentFoundEventArgs(document);
            raiseDocumentFound.Invoke(args);

            return args.CollectDocument;
        }

        /// <summary>
        /// Each file is copied under retry, by web download or from its UNC location depending on
        /// CollectUsingDownloadMethod. Its name and the matching metadata section name are then
        /// replaced with the local copy's name.
        /// </summary>
        private void CopyFilesToLocalLocation(Document document, CancellationToken token)
        {
            // Captured before the loop, so files appended below for extra copy results are not
            // copied again.
            var filesCount = document.Files.Count;
            for (int i = 0; i < filesCount; i++)
            {
                token.ThrowIfCancellationRequested();

                var fileLocation = document.Files[i].FileName;
                var results = context.GlobalSettings.CollectUsingDownloadMethod
                    ? RetryIfAny(() => { return destination.CreateCopyFromLegalReviewWebDownload(fileLocation, document.MimeType); }, token)
                    : RetryIfAny(() => { return destination.CreateCopyFromUncLocation(fileLocation, document.MimeType); }, token);
                // Assumes section i describes file i; the first returned path replaces both names.
                document.Files[i].FileName = results[0];
                document.MetaData.SectionList[i].Name = results[0];

                // Extra paths become new files, each with a new section whose OriginalFileName is
                // the path's file-name part. For example, a copy returning three paths leaves the
                // document with three files and three sections.
                if (results.Length > 1)
                {
                    for (int j = 1; j < results.Length; j++)
                    {
                        var archiveAddedFile = results[j];
                        document.Files.Add(new SubFile { FileName = archiveAddedFile });
                        document.MetaData.CreateSection(archiveAddedFile)[FieldNames.OriginalFileName] = System.IO.Path.GetFileName(archiveAddedFile);
                    }
                }
            }

            // Children attached in CollectDocuments are copied recursively with the same token.
            if (document is CompositeDocument compositeDocument)
            {
                foreach (var child in compositeDocument.ChildDocuments)
                {
                    CopyFilesToLocalLocation(child, token);
                }
            }
        }

        /// <summary>
        /// Logs the message and stack trace of the exception and of each inner exception, outermost
        /// first, stopping at the first null InnerException.
        /// </summary>
        private static void LogExceptionChain(Exception ex)
        {
            if (ex == null)
                return;

            while (true)
            {
                Logger.Error($"Massage: {ex.Message}, Stack: {ex.StackTrace}");
                if (ex.InnerException == null)
                    break;

                ex = ex.InnerException;
                Logger.Error("Inner exception ↵");
            }
        }
    }
}
