using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AddIns.Tests
{
    /// <summary>What the tests need from the host side: seeing where a browser goes, answering message boxes, settings.</summary>
    static class Host
    {
        /// <summary>Mono's WebBrowser has no engine: its navigations are recorded by putting this proxy in place of its (null) engine.
        /// Its document, once the browser is marked ready, holds no elements.</summary>
        class EngineSpy : RealProxy
        {
            readonly List<string> urls;
            EngineSpy(Type type, List<string> urls) : base(type) { this.urls = urls; }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                Type ret = ((MethodInfo)call.MethodBase).ReturnType;
                object value = ret.IsValueType && ret != typeof(void) ? Activator.CreateInstance(ret) : null;
                if (call.MethodName == "get_Navigation" || call.MethodName == "get_Document")
                    value = new EngineSpy(ret, urls).GetTransparentProxy();
                else if (call.MethodName == "Go")
                    urls.Add((string)call.Args[0]);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }

            public static List<string> Attach(WebBrowser browser)
            {
                List<string> urls = new List<string>();
                FieldInfo host = typeof(WebBrowserBase).GetField("webHost", BindingFlags.NonPublic | BindingFlags.Instance);
                host.SetValue(browser, new EngineSpy(host.FieldType, urls).GetTransparentProxy());
                return urls;
            }
        }

        /// <summary>The addresses the browser held in the given private field navigates to from now on.</summary>
        public static List<string> Navigations(object owner, string field)
        {
            return EngineSpy.Attach((WebBrowser)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner));
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>Sets a key of the program's appSettings: Mono builds them anew from its loaded configuration on every read.</summary>
        public static void SetAppSetting(string key, string value)
        {
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Configuration config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
        }

        public static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 15000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>A small program that appends a line to marker when it runs: a harmless file to start.</summary>
        public static byte[] MarkerProgram(string marker)
        {
            File.Delete(marker);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string name = Path.GetFileNameWithoutExtension(marker) + "_program";
            AssemblyBuilder asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            TypeBuilder type = asm.DefineDynamicModule(name, name + ".exe").DefineType("P");
            MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Static | MethodAttributes.Public, typeof(void), Type.EmptyTypes);
            ILGenerator il = main.GetILGenerator();
            il.Emit(OpCodes.Ldstr, marker);
            il.Emit(OpCodes.Ldstr, "ran\n");
            il.Emit(OpCodes.Call, typeof(File).GetMethod("AppendAllText", new[] { typeof(string), typeof(string) }));
            il.Emit(OpCodes.Ret);
            type.CreateType();
            asm.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            asm.Save(name + ".exe");
            return File.ReadAllBytes(Path.Combine(dir, name + ".exe"));
        }

        public static int Runs(string marker)
        {
            return File.Exists(marker) ? File.ReadAllLines(marker).Length : 0;
        }
    }

    /// <summary>Answers every message box shown on this thread while it lives, keeping their texts.</summary>
    sealed class MessageBoxes : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public MessageBoxes()
        {
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
