/*
 * A check box that carries two plain, settable strings, one paired with the checked state and one
 * with the unchecked state.
 */
namespace MiveRel.Client
{
    public class HabitCheckBox:MiveRel.Controls.StarCheckBox
    {
        private string _CheckedValue;
        private string _UncheckedValue;

        public string CheckedValue
        {
            get { return _CheckedValue; }
            set { _CheckedValue = value; }
        }

        public string UncheckedValue
        {
            get { return _UncheckedValue; }
            set { _UncheckedValue = value; }
        }
    }
}
