/*
 * Holds the state of collecting one query from one matter: identity, settings, the shared
 * deduplicator and the list of fields to copy. The constructor fills what is known up front;
 * InitMatterContext must run once the matter definition is fetched, before WellKnownFields or
 * MatterName are read, and may widen the field list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Collectors.LegalReview.Settings;
using BelraRia.EDiscovery.Review.API.ClientLibrary;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    internal class CollectionContext
    {
        public long MatterId { get; }
        public string MatterName { get; private set; }
        public string Query { get; }

        public LegalReviewCollectorSettings GlobalSettings { get; }

        public string ReviewServiceUrl { get; }

        public List<CollectedFieldInfo> FieldsToCollect { get; }

        public WellKnownFields WellKnownFields { get; private set; }

        public CollectedDocumentsDeduplicator Deduplicator { get; }
        public string CollectionSourceKey { get; }

        public CollectionContext(long matterId
            , string query
            , string reviewServiceUrl
            , LegalReviewCollectorSettings globalSettings
            , CollectedDocumentsDeduplicator deduplicator
            )
        {
            MatterId = matterId;
            Query = query;
            ReviewServiceUrl = reviewServiceUrl;
            // The service url and the matter id joined by "|" key the deduplicator, so equal
            // document ids in different matters or services do not collide.
            CollectionSourceKey = ReviewServiceUrl + "|" + MatterId;
            GlobalSettings = globalSettings;
            // Copied into a new list so fields added by InitMatterContext do not change the global
            // settings.
            FieldsToCollect = new List<CollectedFieldInfo>(GlobalSettings.FieldsToCollect);
            Deduplicator = deduplicator;
        }

        public void InitMatterContext(MatterDefinition mDef)
        {
            WellKnownFields = mDef.WellKnownFields;
            MatterName = mDef.MatterName;

            // With the setting off, only the configured fields are collected.
            if (GlobalSettings.CollectAllAwailableFieldsExceptIgnored == false)
                return;


            foreach (FieldInfo fieldInfo in mDef.Fields)
            {
                // Names are trimmed and lowercased before the ignore check, so " Author " becomes
                // "author"; it is added, with the index name as alias, only if not ignored and not
                // already listed.
                var fName = fieldInfo.FieldName.Trim().ToLower();
                if (!GlobalSettings.FieldsToIgnore.Contains(fName) && FieldsToCollect.Any(f => f.FieldName == fName) == false)
                {
                    FieldsToCollect.Add(new CollectedFieldInfo()
                    {
                        FieldName = fName,
                        CollectionAlias = fieldInfo.IndexName
                    });
                }
            }
        }

    }
}
