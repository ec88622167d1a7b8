/*
 * Value type holding a position as X, Y, unit and rotation; Spot reads or writes X and Y together
 * as one PointF.
 */
namespace BatchPDFPro
{
    using System.Drawing;

    public struct SellanexPosition 
    {
        public float X;
        public float Y;
        public PositionUnit Unit;
        public float Rotation;

        public PointF Spot
        {
            get
            {
                return new PointF(this.X, this.Y);
            }
            set
            {
                this.X = value.X;
                this.Y = value.Y;
            }
        }
    }
}
