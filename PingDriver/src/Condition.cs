/*
 * Evaluates a tree of boolean conditions against a package. And, Or and Not nodes combine the
 * results of their children. Leaf SimpleCondition nodes use reflection to find a bool-returning
 * public method on Conditions whose name matches, case-insensitively. They convert the string
 * arguments to that method's parameter types and call it on a fresh Conditions instance built
 * around the package's PCI ID lists. Debug logging records each step of the evaluation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Text;
using DuProcess;
using Serilog;
using Tools = DuProcess.Tools;

namespace PingDriver
{
    /// <summary>
    /// Base of the condition tree; each node decides for itself whether the given package satisfies
    /// it.
    /// </summary>
    abstract class Condition
    {
        public abstract bool Evaluate(Package p);
    }

    class AndCondition : Condition
    {
        public AndCondition(List<Condition> subConditions)
        {
            SubConditions = subConditions;
        }

        public List<Condition> SubConditions { get; }
        /// <summary>
        /// Folds left to right from true, so an empty list yields true. Once the accumulator is
        /// false, &amp;&amp; skips calling Evaluate on the remaining children, although the fold
        /// still walks the whole list.
        /// </summary>
        public override bool Evaluate(Package p)
        {
            Log.Debug("Evaluating AND");
            var ret = SubConditions.Aggregate(true, (acc, it) => acc && it.Evaluate(p));
            Log.Debug($"AND returned {ret}");
            return ret;
        }
    }

    class OrCondition : Condition
    {
        public OrCondition(List<Condition> subConditions)
        {
            SubConditions = subConditions;
        }

        public List<Condition> SubConditions { get; }
        /// <summary>
        /// Folds from false, so an empty list yields false. After the first child that returns
        /// true, || skips evaluating the remaining children.
        /// </summary>
        public override bool Evaluate(Package p)
        {
            Log.Debug("Evaluating OR");
            bool ret = SubConditions.Aggregate(false, (acc, it) => acc || it.Evaluate(p));
            Log.Debug($"OR returned {ret}");
            return ret;
        }
    }

    class NotCondition : Condition
    {
        public NotCondition(Condition condition)
        {
            Condition = condition;
        }

        public Condition Condition { get; }
        public override bool Evaluate(Package p)
        {
            Log.Debug("Evaluating NOT");
            bool ret = !Condition.Evaluate(p);
            Log.Debug($"NOT returned {ret}");
            return ret;
        }
    }

    class SimpleCondition : Condition
    {
        public SimpleCondition(string name, ImmutableDictionary<string, string> arguments)
        {
            Name = name;
            Arguments = arguments;
        }

        public string Name { get; }
        public ImmutableDictionary<string, string> Arguments { get; }

        /// <summary>
        /// Resolves and calls a method on Conditions by Name. Throws UnknownConditionError if no
        /// match exists or the match does not return bool, and MissingParameterError if a required
        /// parameter has no argument. Failures during construction or invocation are wrapped in
        /// ConditionEvaluationError.
        /// </summary>
        public override bool Evaluate(Package p)
        {
            Log.Debug($"Evaluating condition {Name} with arguments {printArguments(Arguments)}");

            var t = typeof(Conditions);
            // Each evaluation builds a new Conditions object, so it must expose a public
            // constructor taking exactly a ConditionEnvironment.
            var ctor = t.GetConstructor(new Type[] { typeof(ConditionEnvironment) });
            if (ctor == null)
            {
                throw new Exception("Internal Error: The Conditions object does not support the required constructor");
            }

            var methods = t.GetMethods();
            // Takes the first public method, inherited ones included, whose name equals Name
            // ignoring case; with overloads, only that first one is considered.
            var inMethod = methods.FirstOrDefault(it => string.Equals(it.Name, Name, StringComparison.InvariantCultureIgnoreCase));
            if (inMethod == null || inMethod.ReturnType != typeof(bool))
            {
                throw new UnknownConditionError(Name);
            }

            // Pairs every parameter with the first argument key equal to its name after
            // upper-casing, or null if none matches. Argument keys that match no parameter are
            // ignored.
            var prepParams = inMethod
                .GetParameters()
                .Select(it =>
                    (it, Arguments.Select(x => x.Key).FirstOrDefault(y => y.ToUpperInvariant() == it.Name.ToUpperInvariant()))
                )
                .ToList();

            // A parameter counts as missing only when no key matched and it also has no default
            // value.
            var missingParams = prepParams
                .Where(it => it.Item2 == null)
                .Where(it => !it.Item1.HasDefaultValue)
                .ToList();
                
            if (missingParams.Any())
            {
                throw new MissingParameterError(Name, missingParams.Select(it => it.Item1.Name));
            }

            // Builds the argument array in parameter order. For example, an int parameter "count"
            // with argument "COUNT"="3" receives 3, while an unmatched optional parameter receives
            // its declared default.
            var passedParams = prepParams
                .Select(it =>
                {
                    var type = it.Item1.ParameterType;
                    if (it.Item2 != null && Arguments.TryGetValue(it.Item2, out var val))
                    {
                        object ret;
                        switch (type)
                        {
                            case var t1 when t1 == typeof(bool):
                                ret = Tools.ToBool(val);
                                Log.Debug($"Setting {it.Item1.Name} to bool {ret}");
                                break;
                            case var t2 when t2 == typeof(int):
                                // Parse errors here occur before the try below, so they are not
                                // wrapped in ConditionEvaluationError.
                                ret = Int32.Parse(val);
                                Log.Debug($"Setting {it.Item1.Name} to int {ret}");
                                break;
                            case var t3 when t3 == typeof(string):
                                ret = val;
                                Log.Debug($"Setting {it.Item1.Name} to string {ret}");
                                break;
                            default:
                                throw new Exception($"Unsupported type in condition {Name} for {it.Item2}");
                        }
                        return ret;
                    }
                    else
                    {
                        Log.Debug($"Replacing value of parameter {it.Item1.Name} with default value {it.Item1.DefaultValue}");
                        return it.Item1.DefaultValue;
                    }
                }).ToArray();
            
            try
            {
                // A null package gives a ConditionEnvironment with null PCI ID lists rather than
                // failing here.
                var callObj = ctor.Invoke(new object[] { new ConditionEnvironment(p?.PciIdLists) });
                var result = (bool)inMethod.Invoke(callObj, passedParams);
                Log.Debug($"Result of evaluation: {result}");
                return result;
            }
            catch (Exception ex)
            {
                // Reflection reports exceptions from the invoked method as the outer exception's
                // InnerException. Unwrapping passes on the condition's own error.
                throw new ConditionEvaluationError(ex.InnerException == null ? ex : ex.InnerException);
            }
        }

        /// <summary>
        /// Concatenates each key=value pair for the debug message; an empty dictionary yields an
        /// empty string.
        /// </summary>
        private string printArguments(ImmutableDictionary<string, string> arguments)
        {
            var sb = new StringBuilder();
            foreach (var kv in arguments)
            {
                sb.Append(kv.Key).Append("=").Append(kv.Value).Append("");
            }
            return sb.ToString();
        }
    }
}
