/*
 * Maps one action entry to and from JSON through Json.NET attributes. Time and reference are
 * nullable, so an absent or null JSON value leaves them null instead of failing or defaulting to
 * zero.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valtatia.JalreRex
{
    public class JDAction
    {
        private string _ActionType;
        private DateTime? _ActionTime;
        private int? _ActionRefer;

        [JsonProperty("action_type")]
        public string ActionType { get => _ActionType; set => _ActionType = value; }
        [JsonProperty("action_time")]
        public DateTime? ActionTime { get => _ActionTime; set => _ActionTime = value; }
        [JsonProperty("action_refer")]
        public int? ActionRefer { get => _ActionRefer; set => _ActionRefer = value; }
    }
}
