/*
 * Provides the variable context that operations pass along, plus an operation that turns a device
 * subscription into a stream of processed events. Context is a dictionary of JSON nodes whose
 * indexer takes dotted paths. It walks nested dictionaries for every segment except the last.
 * EventOperation keeps one shared subscription per device and runs the processing operation for
 * every event context that subscription emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Fenlario.NET.Sdk.Core.Types;
using Fenlario.NET.Sdk.ToolsAndHelpers;

namespace Fenlario.NET.Sdk.Properties {
    using OperationResult = IObservable<Context>;

    internal static class ReadOnlyListExtensions {
        /// <summary>
        /// The list must not be empty, because the last item is read at index Count - 1. Prefix is
        /// evaluated lazily.
        /// </summary>
        public static (IEnumerable<T> Prefix, T Last) SplitLast<T>(this IReadOnlyList<T> items) {
            return (items.Take(items.Count - 1), items[items.Count - 1]);
        }
    }

    internal class Context : Dictionary<string, JsonNode> {
        public const string                ReturnVarName = "return";
        /// <summary>
        /// The input and return names are the same string, so an operation's input and its result
        /// use one slot.
        /// </summary>
        public const string                InputVarName  = "return";
        private const string               TopLevelPath  = "<top-level>";
        public       Context() {
        }
        public       Context(JsonNode arg) {
            this[ReturnVarName] = arg;
        }
        public       Context(IDictionary<string, JsonNode> items) : base(items) {
        }
        /// <summary>
        /// Getting a missing final key returns null instead of throwing. A missing or
        /// non-dictionary intermediate segment throws PropertyValidationException. For example,
        /// "a.b" looks up "a" in this context and then reads "b" from it.
        /// </summary>
        public virtual JsonNode this[string path] {
            get {
                var (mapping, key) = IndexPath(path);
                return mapping.TryGetValue(key, out var result) ? result : null;
            }
            set {
                var (mapping, key) = IndexPath(path);
                mapping[key] = value;
            }
        }
        /// <summary>
        /// A path without dots has an empty prefix, so the mapping is the context itself. If
        /// "a.b.c" fails at "b", the error reports path "a". A failure at the first segment reports
        /// "&lt;top-level&gt;".
        /// </summary>
        private (IDictionary<string, JsonNode>, string) IndexPath(string path) {
            var segments = path.Split('.');
            var (prefix, key) = segments.SplitLast();
            var mapping = prefix.Aggregate(
                (IDictionary<string, JsonNode>)this,
                (mapping, key) => {
                    if (mapping.TryGetValue(key, out var next) && next is IDictionary<string, JsonNode> successor) return successor;
                    var reachedPath = prefix.TakeWhile(segment => segment != key).DefaultIfEmpty(TopLevelPath);
                    throw new PropertyValidationException($"Cannot access variable {key} at path {string.Join(".", reachedPath)}.",path);
                });
            return (mapping, key);
        }
        public JsonNode GetMandatory(string path, JsonNode definitionContext) {
            // A stored null counts as missing, the same as an absent key.
            return this[path] ?? throw new PropertyValidationException($"{path} does not exist in the context", definitionContext);
        }
        public T      GetOfType<T>(string path, JsonNode jsonSrc){
            var result = this[path];
            // The type is checked first so that a mismatch raises PropertyValidationException,
            // which names the source JSON, rather than the raw GetValue error.
            result.CheckType<T>(jsonSrc);
            return result.GetValue<T>();
        }
        public override string ToString() {
            // Entries are shown as "key -> value" joined with ", ".
            return "([{ " + Keys.Select(k =>string.Format("{0} -> {1}", k, this[k])).Aggregate("", (e,n) => e.Length == 0 ? n : $"{e}, {n}") + " }])";
        }
    }

    internal class EventOperation : IOperation {
        // subscriptions are memoized per device
        private Dictionary<IDevice, OperationResult> subscriptions = new Dictionary<IDevice, OperationResult>();
        private readonly IOperation                    subscribe;
        private readonly IOperation                    processEvents;

        /// <summary>
        /// Only the context of the first call for a device starts the subscription. Later calls for
        /// that device reuse the shared stream and ignore their own context.
        /// </summary>
        OperationResult Subscribe(Context ctx, IDeviceInternal device) {
            if (!subscriptions.ContainsKey(device)) 
                subscriptions[device] = RxHelpers.ShareReplay(subscribe.Perform(ctx, device), -1);
            return subscriptions[device];
        }
        public EventOperation(IOperation subscribe, IOperation processEvents) {
            this.subscribe     = subscribe;
            this.processEvents = processEvents;
        }
        public OperationResult Perform(Context ctx, IDeviceInternal device) {
            // Every event context from the shared subscription is fed into processEvents, and the
            // resulting contexts are merged into one stream.
            return Subscribe(ctx, device).SelectMany(eventCtx => processEvents.Perform(eventCtx, device));
        }
        public virtual IEnumerable<IOperation> Flatten() {
            // The subscribe operation's operations come first, then those of processEvents.
            return subscribe.Flatten().Concat(processEvents.Flatten());
        }
    }
}
