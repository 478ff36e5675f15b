/*
 * Declares one public class, WebFormTools, which has no members.
 */
namespace X.CommLib.Ctrl.WebForms
{
    public class WebFormTools
    {
    }
}
