// Stand-in for the GameSparks client core: GSData (answer data over System.Text.Json nodes) and GS, the link to the in-process backend.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameSparks.Core
{
    public class GSData
    {
        internal readonly JsonObject node;

        internal GSData(JsonObject node) { this.node = node; }

        public string JSON { get { return node.ToJsonString(); } }

        public GSData GetGSData(string key) { return node[key] is JsonObject o ? new GSData(o) : null; }

        public List<GSData> GetGSDataList(string key)
        {
            return node[key] is JsonArray a ? a.OfType<JsonObject>().Select(o => new GSData(o)).ToList() : null;
        }

        public bool? GetBoolean(string key)
        {
            JsonValueKind kind = Kind(key);
            return kind == JsonValueKind.True || kind == JsonValueKind.False ? node[key].GetValue<bool>() : null;
        }

        public double? GetNumber(string key) { return Kind(key) == JsonValueKind.Number ? node[key].GetValue<double>() : null; }

        public int? GetInt(string key)
        {
            double? number = GetNumber(key);
            return number.HasValue ? (int)number.Value : null;
        }

        public string GetString(string key) { return Kind(key) == JsonValueKind.String ? node[key].GetValue<string>() : null; }

        private JsonValueKind Kind(string key) { return node[key] is JsonValue v ? v.GetValueKind() : JsonValueKind.Undefined; }
    }

    public static class GS
    {
        // Host setting: when false no request is ever answered (the server is unreachable).
        public static bool Answering = true;

        // A request goes over the "wire" as JSON text and is answered at the start of the next frame.
        internal static void Send(JsonObject request, Action<JsonObject> onAnswer)
        {
            string name = (string)request["@class"] + (request["eventKey"] != null ? " " + (string)request["eventKey"] : "");
            if (!Answering)
            {
                Engine.Print("[gamesparks] " + name + " (no answer)");
                return;
            }
            Engine.Print("[gamesparks] " + name);
            string wire = request.ToJsonString();
            Engine.Post(() =>
            {
                JsonObject answer = Backend.Handle((JsonObject)JsonNode.Parse(wire));
                onAnswer((JsonObject)JsonNode.Parse(answer.ToJsonString()));
            });
        }
    }
}
