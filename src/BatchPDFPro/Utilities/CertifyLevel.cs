/*
 * Numbers each level in creation order from a shared static counter: the first instance gets Id 0
 * and is shown as "1. " followed by its description.
 */
namespace BatchPDFPro.Utilities
{
    internal class CertifyLevel
    {
        public CertifyLevelID Id;
        private readonly string Description;
        private static int _currentId;

        public CertifyLevel(string description)
        {
            Id = (CertifyLevelID) _currentId;
            ++_currentId;
            Description = _currentId + ". " + description;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
