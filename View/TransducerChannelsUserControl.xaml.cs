/*
 * Wraps TransducerChannelsViewModel and passes its edit start and end on through its own events,
 * enabling the Ok and Cancel buttons while an edit is open. Keyboard focus anywhere inside the
 * control also counts as the start of an edit.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using DR60Configurator.ViewModel;

namespace DR60Configurator.View
{
    /// <summary>
    /// Lógica de interacción para TransducerChannelsUserControl.xaml
    /// </summary>
    public partial class TransducerChannelsUserControl
    {
        private TransducerChannelsViewModel transducerChannelsViewModel = new TransducerChannelsViewModel();

        /// <summary>
        /// Empty delegates let both events be raised with no subscriber.
        /// </summary>
        public event EventHandler<EventArgs> EditStarted = delegate(Object d, EventArgs e) { return;};
        public event EventHandler<EventArgs> EditEnded = delegate(Object d, EventArgs e) { return;};
        

        public TransducerChannelsUserControl()
        {
            this.InitializeComponent();

            transducerChannelsViewModel.EditStarted += this.RaiseEditStarted;
            transducerChannelsViewModel.EditEnded += this.RaiseEditEnded;
            this.DataContext = transducerChannelsViewModel;
        }

        public void Load()
        {
            transducerChannelsViewModel.Load();
        }

        private void RaiseEditEnded(Object sender, EventArgs e)
        {
            // Buttons are disabled before listeners are told, so a listener already sees the final
            // button state.
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = false;
            // The original sender is passed on unchanged, unlike TimerSettingWindow, which
            // substitutes itself.
            this.EditEnded(sender, e);
        }

        private void RaiseEditStarted(Object sender, EventArgs e)
        {
            this.button_Cancel.IsEnabled = this.button_Ok.IsEnabled = true;
            this.EditStarted(sender, e);
        }
        
        private void UserControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Fires on every focus change inside the control, so EditStarted can be raised many
            // times during one edit.
            RaiseEditStarted(sender, e);
        }

        private void UserControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handled stops selection changes from inner lists or combo boxes from bubbling to
            // ancestors such as an enclosing TabControl.
            e.Handled = true;
        }
    }
}
