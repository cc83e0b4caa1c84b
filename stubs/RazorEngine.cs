// Stand-in for RazorEngine: templates are parsed by Microsoft.AspNet.Razor (System.Web.Razor) into C#, compiled with
// CodeDom (mcs under Mono) against the model's assemblies, and run with the model to give the text.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web.Razor;
using Microsoft.CSharp;

namespace RazorEngine.Configuration
{
    public class TemplateServiceConfiguration
    {
    }
}

namespace RazorEngine.Templating
{
    public interface IRazorEngineService
    {
        void AddTemplate(string aKey, string aTemplate);
        string RunCompile(string aKey, Type aModelType, object aModel);
    }

    public static class RazorEngineService
    {
        /// <summary>
        /// The configuration is ignored and every call gives a new service, whereas RazorEngine
        /// builds the service from the configuration's settings.
        /// </summary>
        public static IRazorEngineService Create(RazorEngine.Configuration.TemplateServiceConfiguration aConfig) => new TemplateService();

        private class TemplateService : IRazorEngineService
        {
            private static readonly Dictionary<string, Type> _compiled = new Dictionary<string, Type>();
            private readonly Dictionary<string, string> _templates = new Dictionary<string, string>();

            public void AddTemplate(string aKey, string aTemplate) => _templates[aKey] = aTemplate;

            /// <summary>Compiles the template once for its model type (process-wide), then runs it on the model.</summary>
            public string RunCompile(string aKey, Type aModelType, object aModel)
            {
                var source = _templates[aKey];
                Type compiled;
                lock (_compiled)
                    if (!_compiled.TryGetValue(aModelType.FullName + "\n" + source, out compiled))
                        _compiled[aModelType.FullName + "\n" + source] = compiled = Compile(source, aModelType);
                var template = (TemplateBase)Activator.CreateInstance(compiled);
                template.Run(aModel);
                return template.Output.ToString();
            }

            private static Type Compile(string aSource, Type aModelType)
            {
                var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
                {
                    DefaultBaseClass = typeof(TemplateBase).FullName + "<" + aModelType.FullName.Replace('+', '.') + ">",
                    DefaultNamespace = "RazorEngine.Compiled",
                    DefaultClassName = "Template"
                };
                host.NamespaceImports.Add("System");
                var code = new RazorTemplateEngine(host).GenerateCode(new StringReader(aSource));
                var assemblies = aModelType.Assembly.GetReferencedAssemblies().Select(Assembly.Load)
                    .Concat(new[] { aModelType.Assembly, typeof(TemplateBase).Assembly });
                var parameters = new CompilerParameters(assemblies.Select(a => a.Location).Distinct().ToArray()) { GenerateInMemory = true };
                var result = new CSharpCodeProvider().CompileAssemblyFromDom(parameters, code.GeneratedCode);
                // A template that fails to parse or compile throws InvalidOperationException here,
                // where RazorEngine throws its TemplateCompilationException.
                if (!code.Success || result.Errors.HasErrors)
                    throw new InvalidOperationException("Template does not compile: " + string.Join("; ",
                        code.ParserErrors.Select(e => e.ToString()).Concat(result.Errors.Cast<CompilerError>().Select(e => e.ToString()))));
                return result.CompiledAssembly.GetType("RazorEngine.Compiled.Template");
            }
        }
    }

    /// <summary>Base of a compiled template: the generated Execute writes through Write (HTML-encoded) and WriteLiteral.</summary>
    public abstract class TemplateBase
    {
        internal StringBuilder Output { get; } = new StringBuilder();
        internal abstract void Run(object aModel);
        public abstract void Execute();
        public void WriteLiteral(string aText) => Output.Append(aText);
        public void Write(object aValue) => Output.Append(WebUtility.HtmlEncode(Convert.ToString(aValue, CultureInfo.InvariantCulture)));
    }

    public abstract class TemplateBase<T> : TemplateBase
    {
        public T Model { get; private set; }

        internal override void Run(object aModel)
        {
            Model = (T)aModel;
            Execute();
        }
    }
}
