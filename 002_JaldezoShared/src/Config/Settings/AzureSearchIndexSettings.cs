/*
 * Holds the search service URI, query API key and index name for AzureSearchIndex.
 */
using System;

namespace Jaldezo.Shared.Config.Settings
{
    public class AzureSearchIndexSettings
    {
        public string SearchServiceUri { get; set;}
        public string SearchServiceQueryApiKey { get; set; }
        public string Index { get; set; }
    }
}
