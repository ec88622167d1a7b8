/*
 * Holds a unit's display suffix, step size and number of decimal places, with three shared
 * instances listed in Values. Equals compares all four fields, not references, and == and != route
 * through it after handling nulls. So two separately built objects with matching fields compare
 * equal.
 */
using System;
using System.Drawing;

namespace BatchPDFPro.SellanexRibbonPages
{
    public class PositionUnitValue
    {
        public PositionUnit PositionUnit;
        public string PositionUnitString;
        public decimal Increment;
        public int DecimalPlaces;

        public static PositionUnitValue Inch = new PositionUnitValue()
        {
            PositionUnit = PositionUnit.Inch,
            PositionUnitString = "in",
            Increment = 0.1M,
            DecimalPlaces = 1
        };

        public static PositionUnitValue Percentage = new PositionUnitValue()
        {
            PositionUnit = PositionUnit.Percentage,
            PositionUnitString = "%",
            Increment = 1,
            DecimalPlaces = 1
        };

        public static PositionUnitValue Point = new PositionUnitValue()
        {
            PositionUnit = PositionUnit.Point,
            PositionUnitString = "pt",
            Increment = 10,
            DecimalPlaces = 0
        };

        /// <summary>
        /// Static initializers run in textual order, so Inch, Percentage and Point are already set
        /// here; moving this line above them would fill the array with nulls.
        /// </summary>
        public static PositionUnitValue[] Values = new PositionUnitValue[]{Inch, Percentage, Point};

        /// <summary>
        /// The suffix alone serves as the display text.
        /// </summary>
        public override string ToString()    {   return PositionUnitString;  }

        public override bool Equals(Object obj) {
            PositionUnitValue b = obj as PositionUnitValue;
            if (b == null) return false;

            return (PositionUnit == b.PositionUnit) && (PositionUnitString == b.PositionUnitString) && (Increment == b.Increment) && (DecimalPlaces == b.DecimalPlaces);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            // Each field is scaled by a different large constant and summed; overflow wraps
            // silently in the default unchecked context.
            hash += 1000000007 * PositionUnit.GetHashCode();
            // A null suffix adds nothing, consistent with Equals treating two null suffixes as
            // equal.
            if (PositionUnitString != null)
            {
                hash += 1000000009 * PositionUnitString.GetHashCode();
            }
            hash += 1000000021 * Increment.GetHashCode();
            hash += 1000000033 * DecimalPlaces.GetHashCode();
            return hash;
        }

        public static bool operator == (PositionUnitValue lhs, PositionUnitValue rhs)
        {
        	// If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // Return true if the fields match:
            return (lhs.Equals(rhs));
        }

        public static bool operator != (PositionUnitValue lhs, PositionUnitValue rhs) { 
			return !(lhs == rhs);
			}
    }
}
