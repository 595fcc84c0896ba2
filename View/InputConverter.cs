/*
 * Maps a tLN to a display name formed by joining its prefix, lnClass and inst, and maps such a
 * name back to a tLN. Null shows as None, and Synth produces a new synthetic node. For other
 * names, the text is split around TCTR or TVTR and matched by class and instance against the
 * inputs listed by a new AnalogCircuitsRowViewModel. When there is no match, a new input is
 * created.
 */
using DR60Configurator.ViewModel;
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DR60Configurator.View
{
    public class InputConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            tLN tln = (tLN)value;
            if (tln == null)
                return "None";
            return tln.prefix + tln.lnClass + tln.inst;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            string name = (string)value;
            if (name == "None")
                return null;
            else if (name == "Synth")
            {
                return new tLN() { lnClass = "Synth", inst = string.Empty };
            }
            try
            {
                AnalogCircuitsRowViewModel analogVM = new AnalogCircuitsRowViewModel();
                List<tLN> inputs = analogVM.GetAllInputs();
                // Any name without TCTR is treated as TVTR. Example: ATCTR3 splits into the prefix
                // A and the instance 3. The prefix is used only when a new input is created.
                string lnClass = name.Contains("TCTR") ? "TCTR" : "TVTR";
                string[] inputPart = name.Split(new string[] { lnClass }, StringSplitOptions.None);
                string prefix = inputPart[0];
                string inst = inputPart[1];
                var input = inputs.FirstOrDefault(p => p.lnClass == lnClass && p.inst == inst);
                if (input == null)
                    input = lnClass == "TCTR" ? analogVM.CreateTCTR(int.Parse(inst), prefix) : analogVM.CreateTVTR(int.Parse(inst), prefix);
                return input;
            }
            catch
            {
                // Parse or index failures end here. For example, XYZ has no TVTR to split on, so
                // inputPart[1] throws and null is returned.
                return null;
            }
        }
    }
}
