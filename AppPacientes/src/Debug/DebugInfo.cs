/*
 * Keeps a rolling in-memory trail of recent debug steps, each stamped with local time and the
 * calling member's name, and turns it into JSON on request. AddStep creates the shared static list
 * the first time it is called, so GetJson returns an empty string until a step has been added.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AppPacientes.Helpers;

namespace AppPacientes.Debug
{
    public class DebugStep
    {
        public System.DateTime FechaHora { get; set; }
        public string CurrentMethod { get; set; }
        public string Description { get; set; }
    }

    public static class DebugInfo
    {
        static readonly int MAX_PASOS = 20;
        public static List<DebugStep> StepList { get; set; }

        public static void AddStep(string text, [CallerMemberName] string methodName = "")
        {
            if (StepList == null)
            {
                StepList = new List<DebugStep>();
            }

            StepList.Add(new DebugStep()
            {
                FechaHora = System.DateTime.Now,
                Description = text,
                CurrentMethod = methodName
            });

            // Drops the oldest entry once the list goes past 20, so at most 20 steps are kept; for
            // example, the 21st add removes step 1.
            if (StepList.Count > MAX_PASOS)
            {
                StepList.RemoveAt(0);
            }          
        }

        public static string GetJson()
        {
            if (StepList == null || StepList.Count == 0) return string.Empty;

            return JsonParser.Serialize(StepList, null, "GetJson");
        }
    }
}
