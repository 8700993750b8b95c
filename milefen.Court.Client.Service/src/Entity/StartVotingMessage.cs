/*
 * Represents the start of a vote with a topic id, a type, a user id and a list of VoteOption
 * entries. The JsonProperty names let Newtonsoft.Json bind the same keys that TryParse reads by
 * hand.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class StartVotingMessage
    {
        /// <summary>
        /// 案件Id
        /// </summary>
        [JsonProperty("topicId")]
        public string TopicId { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("userId")]
        public string UserId { get; set; }
        [JsonProperty("voteOptions")]
        public List<VoteOption> VoteOptions { get; set; }

        public StartVotingMessage()
        {
            // Initialised here so VoteOptions is an empty list, not null, when voteOptions is
            // absent or parsing fails.
            VoteOptions = new List<VoteOption>();
        }

        public static bool TryParse(JObject obj, out StartVotingMessage startVoteInfo)
        {
            startVoteInfo = new StartVotingMessage();
            try
            {
                // topicId, type and userId are required, since indexing a missing key and calling
                // Value<string>() throws, and TryParse then returns false. voteOptions is
                // optional, and each of its items becomes one VoteOption in order.
                startVoteInfo.TopicId = obj["topicId"].Value<string>();
                startVoteInfo.Type = obj["type"].Value<string>();
                startVoteInfo.UserId = obj["userId"].Value<string>();
                if (obj["voteOptions"] != null && obj["voteOptions"].HasValues)
                {
                    foreach (var item in obj["voteOptions"])
                    {
                        VoteOption voteUI = new VoteOption(item);
                        startVoteInfo.VoteOptions.Add(voteUI);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }

}
