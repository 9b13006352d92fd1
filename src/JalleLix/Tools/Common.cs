namespace JalleLix.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// Small helpers shared by the game's scripts.
    /// </summary>
    public class Common
    {
        #region Random
        /// <summary>
        /// count random numbers in [0, max). No number repeats while count &lt;= max; past that the
        /// numbers are dealt again in a new random order, e.g. count 5 of max 3 gives 2, 0, 1, 1, 2.
        /// </summary>
        public static List<int> RandomUniqueRange(int count, int max)
        {
            List<int> result = new List<int>();
            List<int> pool = new List<int>();
            while (result.Count < count && max > 0)
            {
                if (pool.Count == 0)
                {
                    for (int i = 0; i < max; i++) pool.Add(i);
                }
                int index = UnityEngine.Random.Range(0, pool.Count);
                result.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return result;
        }
        #endregion

        #region IP info
        /// <summary>
        /// What the IP info service tells of this device's public address (JSON fields ip, city,
        /// region, country). Blank where the service could not be read.
        /// </summary>
        public class IpInfo
        {
            [JsonProperty("ip")] public string Ip = string.Empty;
            [JsonProperty("city")] public string City = string.Empty;
            [JsonProperty("region")] public string Region = string.Empty;
            [JsonProperty("country")] public string Country = string.Empty;
        }

        /// <summary>
        /// Address of the IP info service, answering a GET with the JSON of IpInfo (as
        /// ipinfo.io/json does): a server on this machine unless set.
        /// </summary>
        public static string IpInfoUrl = "http://127.0.0.1:8765/json";

        /// <summary>
        /// Asks the service and waits for the answer. A failed request is logged and gives a blank
        /// IpInfo.
        /// </summary>
        public static IpInfo GetIpInfo()
        {
            try
            {
                using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) })
                {
                    string json = client.GetStringAsync(IpInfoUrl).GetAwaiter().GetResult();
                    return JsonConvert.DeserializeObject<IpInfo>(json) ?? new IpInfo();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("IP info request failed: " + e.Message);
                return new IpInfo();
            }
        }
        #endregion
    }
}
