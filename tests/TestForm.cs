/*
 * Wraps a shown MainForm for xUnit tests. It gives reflection access to the form's private fields
 * and methods and points the form's data and report folders into a fresh temporary directory,
 * which Dispose deletes. The static constructor copies the filter files and font next to
 * Application.StartupPath before any form exists. The instance constructor resets the
 * ModeWorkHandler singleton and then builds and shows the form. Tests share that singleton and the
 * startup folder, so the assembly attribute turns off parallel test runs. Static helpers answer
 * modal windows through a timer and build a synthetic pile signal.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Spectr3NotebookTape;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spectr3NotebookTape.Tests
{
    /// <summary>
    /// Главная форма программы, как ее собирает Program.Main, с доступом к закрытым членам.
    /// </summary>
    public sealed class TestForm : IDisposable
    {
        /// <summary>
        /// Combines instance and static, public and non-public members, so lookups by name also
        /// find private fields and methods.
        /// </summary>
        private const BindingFlags ALL = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// The form under test; the helpers below act on it.
        /// </summary>
        public readonly MainForm Form;
        /// <summary>
        /// Temporary folder unique to this instance; Write, WriteTxt and the redirected form paths
        /// all point inside it.
        /// </summary>
        public readonly string Dir;
        /// <summary>
        /// Data path the form held before the constructor redirected it into Dir.
        /// </summary>
        public readonly string StartupDataPath;

        /// <summary>
        /// Тесты запускает testhost из каталога SDK, а программа открывает свои файлы
        /// рядом с запущенной программой (Application.StartupPath): кладем их туда.
        /// </summary>
        static TestForm()
        {
            foreach (string strName in new string[] { "inner_filter_lowpass.fcf", "inner_filter_hipass.fcf", "arial.ttf" })
            {
                // Overwrite is true, so later runs do not fail on files copied by an earlier run.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strName),
                    Path.Combine(Application.StartupPath, strName), true);
            }
        }

        public TestForm()
        {
            // ModeWorkHandler - одиночка: возвращаем его признаки в начальное состояние новой формы
            ModeWorkHandler handler = ModeWorkHandler.getInstance();
            foreach (FieldInfo field in typeof(ModeWorkHandler).GetFields(ALL).Where(f => f.FieldType == typeof(bool)))
            {
                // Every bool field becomes false except m_bHand, which becomes true.
                field.SetValue(handler, field.Name == "m_bHand");
            }
            // GUID format "N" is 32 hex digits with no hyphens, so every TestForm gets its own
            // folder.
            Dir = Path.Combine(Path.GetTempPath(), "spectr3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Form = new MainForm();
            Form.Show();
            // Read after Show, so the value is whatever the form set while being built and shown.
            StartupDataPath = Get<string>("m_strDataAppPath");
            // Only Dir itself is created; the Data and Reports subfolders are not made here.
            Set("m_strDataAppPath", Dir + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar);
            Set("m_strReportsAppPath", Dir + Path.DirectorySeparatorChar + "Reports" + Path.DirectorySeparatorChar);
        }

        public static object Field(object target, string name)
        {
            // GetField returns null for an unknown name, so a misspelled field fails here with
            // NullReferenceException.
            return target.GetType().GetField(name, ALL).GetValue(target);
        }

        public T Get<T>(string name)
        {
            return (T)Field(Form, name);
        }

        public void Set(string name, object value)
        {
            typeof(MainForm).GetField(name, ALL).SetValue(Form, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            // Picks the first method with this name and parameter count; overloads with the same
            // count are not told apart by type. MethodInfo.Invoke writes out and ref results back
            // into args, which is how tests read a method's outputs.
            MethodInfo method = target.GetType().GetMethods(ALL).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the real exception with its original stack, so Assert.Throws and
                // callers see the method's own exception type instead of
                // TargetInvocationException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public object Call(string name, params object[] args)
        {
            return Call(Form, name, args);
        }

        public ZedGraph.GraphPane Pane
        {
            get { return Get<ZedGraph.ZedGraphControl>("m_zedSignal1").GraphPane; }
        }

        public string Write(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        public string WriteTxt(string name, double[] signal)
        {
            // Three decimals with a dot separator, one value per line, no trailing newline; for
            // example 1.23456 becomes "1.235".
            return Write(name, string.Join("\n", signal.Select(v => v.ToString("F3", CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Выполняет действие, которое открывает модальные окна (MessageBox, диалог), и
        /// закрывает их по очереди с заданными ответами. Возвращает заголовок первого окна или null.
        /// </summary>
        public static string AnswerModal(Action action, params DialogResult[] answers)
        {
            string strCaption = null;
            int iAnswered = 0;
            Form answered = null;
            // A WinForms Timer ticks on the UI thread, and its ticks are still delivered while a
            // modal window runs its own message loop inside action.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Skipping the form answered last keeps a window that is still closing from
                    // using up a second answer.
                    if (form.Modal && form != answered)
                    {
                        answered = form;
                        // Only the first window's caption is kept.
                        strCaption = strCaption ?? form.Text;
                        form.DialogResult = answers[iAnswered++];
                        if (iAnswered == answers.Length)
                        {
                            // Stops once every answer is used; any window that opens later is left
                            // alone.
                            timer.Stop();
                        }
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer also stops when action throws, so it cannot answer windows opened
                // later in the test.
                timer.Stop();
                timer.Dispose();
            }
            return strCaption;
        }

        public void Dispose()
        {
            Form.Dispose();
            // A recursive delete removes everything the test and the form wrote under Dir.
            Directory.Delete(Dir, true);
        }

        /// <summary>
        /// Сигнал сваи длиной L при скорости 4000 м/с: удар (период синуса 1 мс) и
        /// затухающие отражения от нижнего конца через каждые 2L/c.
        /// </summary>
        public static double[] Pile(double dLength, double dAmp)
        {
            double[] ard = new double[2048];
            // Reflection delay in samples: 2L/c seconds times 46875 samples per second; for L = 10
            // this is 2*10/4000*46875 = 234.375.
            double dPeriod = 2 * dLength / 4000 * 46875;
            for (int k = 0; k < 8; k++)
            {
                // The impact starts at sample 100, and each reflection follows one round trip
                // later; for L = 10 the eighth pulse starts at 100 + 7*234.375 ≈ 1740.6, still
                // inside 2048 samples.
                double dStart = 100 + k * dPeriod;
                // Each echo is 0.55 of the one before: A, 0.55A, 0.3025A, and so on.
                double dA = dAmp * Math.Pow(0.55, k);
                for (int i = 0; i < ard.Length; i++)
                {
                    // There are 46.875 samples per millisecond, so x is time in ms since the pulse
                    // start, and one sine period spans x from 0 to 1, about 47 samples.
                    double x = (i - dStart) / 46.875;
                    if (x >= 0 && x <= 1)
                    {
                        ard[i] += dA * Math.Sin(2 * Math.PI * x);
                    }
                }
            }
            return ard;
        }
    }
}
