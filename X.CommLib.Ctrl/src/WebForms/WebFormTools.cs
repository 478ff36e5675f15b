namespace X.CommLib.Ctrl.WebForms
{
    /// <summary>
    /// Declares no members, so it carries no behaviour to preserve.
    /// </summary>
    public class WebFormTools
    {
    }
}
