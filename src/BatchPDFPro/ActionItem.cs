using System;

namespace BatchPDFPro
{
    public class ActionItem
    {
        public string Source;
        public int Index;

        public override string ToString()
        {
            return Source;
        }
    }
}
