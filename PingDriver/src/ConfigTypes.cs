/*
 * Defines the JSON shapes of a package configuration and the runtime types built from them. Method
 * sorts a subpackage's method entries by Order, executes each one by name through PingMethods, and
 * merges the reboot requests they return. Subpackage pairs those methods with a parsed condition.
 * A custom converter lets boolean values be given as JSON booleans or as case-insensitive
 * "true"/"false" strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using DuMethods;
using Newtonsoft.Json;
using Serilog;

namespace PingDriver
{
    /// <summary>
    /// This class allows the bool field of the configuration to be written in either case.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class MyBooleanConverter : JsonConverter
    {
        /// <summary>
        /// Read-only converter: writing is left to the serializer's default handling.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Native JSON booleans pass through unchanged. Any other token is converted to text and
        /// compared upper-cased, so "True" or "FALSE" are accepted, while anything else, such as
        /// "yes" or 1, throws.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var val = reader.Value;
            if (val.GetType() == typeof(bool))
            {
                return val;
            }

            switch (val.ToString().ToUpperInvariant())
            {
                case "TRUE": return true;
                case "FALSE": return false;
                default: throw new Exception("Illegal bool literal");
            }
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(string) || objectType == typeof(bool))
            {
                return true;
            }
            return false;
        }
    }

    internal class MethodData
    {
        public string Name { get; set; }

        public Dictionary<string, string> Arguments { get; set; }

        /// <summary>
        /// Marks 10000 as the default order value; Method sorts entries by this number in ascending
        /// order.
        /// </summary>
        [DefaultValue(10000)]
        public int Order { get; set; }
    }

    internal class SubpackageData
    {
        public string Condition { get; set; }

        public MethodData[] Methods { get; set; }

        [DefaultValue(10000)]
        public int Order { get; set; }
    }

    /// <summary>
    /// The type of the configuration
    /// </summary>
    internal class PackageData
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public string Class { get; set; }

        public string Description { get; set; }

        public string InstallCheck { get; set; }

        public string Condition { get; set; }

        public SubpackageData[] SubPackages { get; set; }

        public  bool RebootAfter { get; set; }

        public  bool RebootBefore { get; set; }

        /// <summary>
        /// Named lists of PCI ID strings, keyed by list name.
        /// </summary>
        public  Dictionary<string, string[]> PciIdLists { get; set; }
    }

    class Method
    {
        private readonly ImmutableArray<MethodData> _data;

        public Method(IEnumerable<MethodData> data)
        {
            // OrderBy is a stable sort, so entries with equal Order keep their configuration
            // order.
            _data = data.OrderBy(it => it.Order).ToImmutableArray();
        }

        /// <summary>
        /// Merges reboot requests by urgency, NoReboot below RebootLater below RebootNow, always
        /// keeping the more urgent one. For example, RebootLater then NoReboot stays RebootLater,
        /// and anything merged into RebootNow stays RebootNow. A value outside these three throws.
        /// </summary>
        private RebootFlags Add(RebootFlags oldFlag, RebootFlags newFlag)
        {
            switch (oldFlag)
            {
                case RebootFlags.NoReboot: return newFlag;
                case RebootFlags.RebootLater: return newFlag == RebootFlags.NoReboot ? RebootFlags.RebootLater : newFlag;
                case RebootFlags.RebootNow: return RebootFlags.RebootNow;
            }

            throw new Exception("Unknown reboot flag");
        }

        /// <summary>
        /// Executes every method in sorted order, even after one requests RebootNow, and returns
        /// the most urgent combined reboot flag. With no methods the result is NoReboot.
        /// </summary>
        public RebootFlags Run(string directory)
        {
            RebootFlags ret = RebootFlags.NoReboot;
            foreach (var m in _data)
            {
                var result = PingMethods.Execute(m.Name, directory, m.Arguments);
                ret = Add(ret, result);
            }
            return ret;
        }
    }

    class Subpackage
    {
        public Subpackage(SubpackageData data)
        {
            // Stores the parse as a Task, so the condition tree is obtained by awaiting this
            // property rather than being available directly.
            Condition = ConditionParser.Parse(data.Condition);
            Method = new Method(data.Methods);
            Order = data.Order;
        }

        public int Order { get; }
        public Task<Condition> Condition { get; }
        public Method Method { get; }
    }
}
