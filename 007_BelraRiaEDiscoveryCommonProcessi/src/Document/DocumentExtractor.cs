/*
 * Splits a list of file names into groups, each a multi-part archive, forensic image or split set,
 * with leftovers as one-file groups. The constructor fixes an ordered list of matchers. GroupFiles
 * walks the input and asks each matcher in turn; the first to return a group claims all its files
 * from a shared name table so they are not grouped again. Extra matchers can be appended by type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using BelraRia.EDiscovery.Common.Processing.Document.Archives;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
	public class DocumentExtractor : IDocumentExtractor
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(DocumentExtractor));

		private readonly List<IFileGroupMatch> groupMatches;


		public DocumentExtractor()
		{
			// Order decides overlaps: "x.part1.rar" also fits RarMatch and "x.7z.001" also fits
			// RawImageMatch, so the more specific matchers come first.
			groupMatches = new List<IFileGroupMatch>
			{
				//Forensic 2
				new EnCaseExtendedLogicalMatch(),
				new EnCaseLogicalMatch(),
				new EnCaseExtendedEvidenceMatch(),
				new EnCaseEvidenceMatch(),
				new SmartImageMatch(),
				//Archive Matchers
				new Rar3Match(1),
				new Rar3Match(2),
				new Rar3Match(3),
				new Rar3Match(4),
				new Rar3Match(5),
				new RarMatch(),
				new PkZipMatch(),
				new SevenZipMatch(),
				new WinZipZipxMatch(),
				// Rawimage Matchers
				new RawImageMatch000(),
				new RawImageMatch(),
				new CabMatch(),
				new AcccessDataMatch(),

			};
		}

		public void InitializeExtraGroupMatchers(string[] extraGroupMatchers)
		{
			if (!extraGroupMatchers.Any())
			{
				return;
			}
			// Candidates are types in this assembly assignable to IFileGroupMatch, looked up by
			// class name ignoring case; added ones are asked only after every built-in matcher
			// fails for a file.
			var assemblyGroupMatcherTypes = Assembly.GetAssembly(typeof(BloombergFileGroupMatch)).GetTypes().
				Where(c => typeof(IFileGroupMatch).IsAssignableFrom(c)).
				ToDictionary(t => t.Name, t => t, StringComparer.CurrentCultureIgnoreCase);
			var unmatchedGroupMatchNames = new List<string>();
			foreach (var extraGroupMatcherName in extraGroupMatchers)
			{
				if (!assemblyGroupMatcherTypes.TryGetValue(extraGroupMatcherName, out var type))
				{
					unmatchedGroupMatchNames.Add(extraGroupMatcherName);
					continue;
				}
				var groupMatch = (IFileGroupMatch)Activator.CreateInstance(type);
				groupMatches.Add(groupMatch);
				Logger.Debug($@"Extra group matcher {extraGroupMatcherName} will be used");
			}
			// Names that were found are already added when this throws for the unknown ones.
			if (unmatchedGroupMatchNames.Any())
			{
				var groupMatchersNames = string.Join(",", unmatchedGroupMatchNames);
				throw new InvalidOperationException($@"Extra group matcher(s) ""{groupMatchersNames}"" was not found");
			}
		}

		public IEnumerable<FileGroup> GroupFiles(IEnumerable<string> files)
		{
			// As an iterator, nothing here, not even this check, runs until enumeration starts.
			Guard.NotNull(files, nameof(files));
			// Lookups ignore case but return the input's spelling; two names differing only in
			// case make ToDictionary throw.
			var availableFiles = files.ToDictionary(f=> f, f=>f, StringComparer.OrdinalIgnoreCase);
			foreach (var file in files)
			{
				// Claimed files are skipped; a part listed before its main file, e.g. "x.z01"
				// before "x.zip", stays available until the main file claims it.
				if (availableFiles.ContainsKey(file))
				{
					foreach (var groupMatch in groupMatches)
					{
						var fileGroup = groupMatch.GetFileGroup(file, availableFiles);
						if (fileGroup != null)
						{
							fileGroup.ForEach(f => availableFiles.Remove(f));
							yield return fileGroup;
							break;
						}
					}
				}
			}
			// Whatever no matcher claimed becomes a group of one, with CoreName unset.
			foreach (var lastFile in availableFiles.Values)
			{
				var ungroubpedFile = new FileGroup { MainFile = lastFile };
				ungroubpedFile.Add(lastFile);
				yield return ungroubpedFile;
			}
		}
	}
}
