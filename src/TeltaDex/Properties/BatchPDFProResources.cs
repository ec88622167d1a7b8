// Joins the BatchPDFPro namespaces to the program's one resource class: code there reads
// BatchPDFPro.Properties.Resources, whose static members are those of TeltaDex.Properties.Resources.
namespace BatchPDFPro.Properties
{
    internal class Resources : TeltaDex.Properties.Resources
    {
    }
}
