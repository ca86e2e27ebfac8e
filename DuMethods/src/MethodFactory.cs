/*
 * Turns a method's string arguments into a configured instance object: each MethodFactory subclass
 * supplies a Name and a fresh object, and GetInstance fills that object's properties by
 * reflection. The single property marked PackageFolder receives the folder. Each property marked
 * MethodParameter receives the argument of the same name, or the attribute's DefaultValue,
 * converted by property type. String parameters can be environment-expanded and then resolved
 * against the folder as plain values, files or executables. Init and DoFinalize are left to
 * subclasses and are not called here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DuMethods
{
    public abstract class MethodFactory<T> : IMethod where T : IMethodInstance
    {
        public abstract string Name { get; }

        public abstract void DoFinalize();

        public abstract void Init();

        protected abstract T CreateNewObject();

        public IMethodInstance GetInstance(string folder, Dictionary<string, string> attrs)
        {
            Globals.Logger?.Information("Getting instance for {methodname}", Name);

            var pinfos = typeof(T).GetProperties();

            // Single throws unless exactly one property carries PackageFolder, so every instance
            // type must declare one folder property.
            var folderAttribute = GetFolderAttribute(pinfos);
            var methodAttributes = GetMethodParameters(pinfos).ToList();

            T result = CreateNewObject();
            Globals.Logger?.Information("Setting the folder attribute to {folder}", folder);
            folderAttribute.SetValue(result, folder);

            foreach (var pinfo in methodAttributes)
            {
                var ptype = pinfo.PropertyType;

                // A missing argument takes the attribute's DefaultValue and is written into the
                // caller's dictionary, so attrs is changed and the later count check sees the key;
                // with no default the parameter is required and its absence throws.
                if (!attrs.ContainsKey(pinfo.Name))
                {
                    var att = pinfo.GetCustomAttribute(typeof(MethodParameterAttribute)) as MethodParameterAttribute;
                    if (att == null)
                    {
                        throw new Exception("{0} has unsupported attributes on {1}".FormatWith(ptype.Name, pinfo.Name));
                    }

                    if (att.DefaultValue != null)
                    {
                        attrs[pinfo.Name] = att.DefaultValue;
                    }
                    else
                    {
                        throw new Exception("Error: Parameter {0} is missing".FormatWith(pinfo.Name));
                    }
                }
                // Only bool, int and string properties are accepted and any other type throws;
                // parse errors, such as int.Parse on "abc", propagate to the caller.
                if (ptype == typeof(bool))
                {
                    bool value = DuProcess.Tools.ToBool(attrs[pinfo.Name]);
                    Globals.Logger.Information("Setting {name} to {value}", pinfo.Name, value);
                    pinfo.SetValue(result, value);
                }
                else if (ptype == typeof(int))
                {
                    int value = int.Parse(attrs[pinfo.Name]);
                    Globals.Logger.Information("Setting {name} to {value}", pinfo.Name, value);
                    pinfo.SetValue(result, value);
                }
                else if (ptype == typeof(string))
                {
                    var att = pinfo.GetCustomAttribute(typeof(MethodParameterAttribute)) as MethodParameterAttribute;
                    if (att == null)
                    {
                        throw new Exception("{0} has unsupported attributes on {1}".FormatWith(ptype.Name, pinfo.Name));
                    }

                    // Expansion runs before Translate, so a value like %TEMP%\x.ini becomes rooted
                    // first and is kept as is, while a relative result is joined to the folder.
                    var rawValue = att.ExpandEvironmentString 
                        ? Environment.ExpandEnvironmentVariables(attrs[pinfo.Name])
                        : attrs[pinfo.Name];
                    string value = Translate(folder, att.ParameterType, rawValue);
                    Globals.Logger.Information("Setting {name} to {value}", pinfo.Name, value);
                    pinfo.SetValue(result, value);
                }
                else
                {
                    throw new Exception("{0} is not supported as parameter type".FormatWith(ptype.Name));
                }
            }

            // Every parameter has a key by now, so the counts differ only when attrs holds extra
            // names; CopyData given From, To, Update and Extra gives 4 against 3 and throws.
            var methodArguments = new HashSet<string>(methodAttributes.Select(it => it.Name));
            var filledIn = new HashSet<string>(attrs.Keys);
            if (methodArguments.Count != filledIn.Count)
            {
                throw new Exception("No all parameters are used for {0}".FormatWith(Name));
            }

            return result;
        }

        static private string Translate(string folder, MethodParameterType parameterType, string value)
        {
            switch (parameterType)
            {
                case MethodParameterType.Standard:
                    return value;
                // Rooted paths pass through unchanged; relative ones are joined to the package
                // folder, so setup\a.msi with folder C:\pkg becomes C:\pkg\setup\a.msi.
                case MethodParameterType.File:
                    return TranslateFileName(value, folder);
                case MethodParameterType.Executable:
                    // A null result from FindFile falls back to the same folder-relative
                    // resolution used for files.
                    return new DuProcess.FileFinder().FindFile(value, folder) ?? TranslateFileName(value, folder);
                default:
                    throw new Exception("Internal Error: Unknown parameter type");
            }
        }

        static private string TranslateFileName(string value, string folder)
            => Path.IsPathRooted(value) ? value : Path.Combine(folder, value);

        static private PropertyInfo GetFolderAttribute(IEnumerable<PropertyInfo> pinfos) =>
            pinfos.Where(HasAttribute<PackageFolderAttribute>).Single();

        static private IEnumerable<PropertyInfo> GetMethodParameters(IEnumerable<PropertyInfo> pinfos) =>
            pinfos.Where(HasAttribute<MethodParameterAttribute>);
        /// <summary>
        /// Inherited attributes count and matching uses is, so an attribute derived from S also
        /// qualifies.
        /// </summary>
        static private bool HasAttribute<S>(PropertyInfo pi) where S : class =>
            pi.GetCustomAttributes(true).FirstOrDefault(it => it is S) != null;
    }

    /// <summary>
    /// Marks a settable property as a named argument; leaving DefaultValue null makes that argument
    /// required.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MethodParameterAttribute : Attribute
    {
        public bool ExpandEvironmentString { get; set; }
        public MethodParameterType ParameterType { get; set; }
        public string DefaultValue { get; set; }

        public MethodParameterAttribute()
        {
            ExpandEvironmentString = false;
            DefaultValue = null;
        }
    }

    /// <summary>
    /// Marks the property that receives the package folder; GetInstance demands exactly one per
    /// instance type.
    /// </summary>
    public class PackageFolderAttribute : Attribute { }
}
