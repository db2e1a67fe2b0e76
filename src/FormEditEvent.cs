namespace BrineRa
{
    /// <summary>
    /// Edits the message of one event command: the constant dialog with the event's texts.
    /// </summary>
    public class FormEditEvent : FormEditConstant
    {
        public FormEditEvent()
        {
            this.Text = "Edit event";
            // This lookup depends on the Name "labelText" that the base constructor sets.
            this.Controls["labelText"].Text = "Message spoken at this event ($Property$ inserts a data value):";
        }

        /// <summary>
        /// These only forward to the constant properties, so both dialogs share one text box.
        /// </summary>
        public string EventLabel
        {
            set { this.ConstantLabel = value; }
        }

        public string EventMessage
        {
            get { return this.ConstantValue; }
            set { this.ConstantValue = value; }
        }
    }
}
