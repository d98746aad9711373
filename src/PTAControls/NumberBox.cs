using System.Windows.Forms;

namespace PTAControls
{
    // The number editor of the order bar and the settings panel. When the box writes its own text and the
    // text does not change, Mono leaves ChangingText set, and the user's next typed change is not taken as
    // an edit; like .NET, the box clears the flag after each write.
    internal class NumberBox : NumericUpDown
    {
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                ChangingText = false;
            }
        }
    }
}
