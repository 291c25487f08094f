// Stand-in for WPF's System.Windows.Input.InputScopeNameValue (PresentationCore), which Mono
// does not have. Only the members that MainForm uses, with WPF's values.
namespace System.Windows.Input
{
    public enum InputScopeNameValue
    {
        Password = 31,
        AlphanumericHalfWidth = 40,
    }
}
