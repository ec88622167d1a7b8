/*
 * Defines three position units, each with a display suffix, a step size and a number of decimal
 * places. It gives the class value equality, so a separately built unit with the same four fields
 * compares equal to the shared static instance.
 */
using System;

namespace BatchPDFPro
{
public class PositionUnitValue
{
   public PositionUnit PositionUnit;
   public string PositionUnitString;
   public decimal Increment;
   public int DecimalPlaces;

   public static PositionUnitValue Inch = new PositionUnitValue { PositionUnit = PositionUnit.Inch, Increment = 0.1M, DecimalPlaces = 1, PositionUnitString = "in" };
   public static PositionUnitValue Percentage = new PositionUnitValue { PositionUnit = PositionUnit.Percentage, Increment = 1, DecimalPlaces = 1, PositionUnitString = "%" };
   public static PositionUnitValue Point = new PositionUnitValue { PositionUnit = PositionUnit.Point, Increment = 10, DecimalPlaces = 0, PositionUnitString = "pt" };

   /// <summary>
   /// Holds the three shared instances in the order Inch, Percentage, Point.
   /// </summary>
   public static PositionUnitValue[] Values = new[] { Inch, Percentage, Point };

   public override string ToString() {
      return PositionUnitString;
   }

   public override bool Equals(object obj) {
      var that = obj as PositionUnitValue;
      if (that == null) {
         return false;
      }
      // All four fields must match, so a copy of Point with Increment 5 is not equal to Point.
      return this.PositionUnit == that.PositionUnit && this.PositionUnitString == that.PositionUnitString && this.Increment == that.Increment && this.DecimalPlaces == that.DecimalPlaces;
   }

   public override int GetHashCode() {
      int hash = 0;
      // Each field's hash is multiplied by its own large constant and the results are summed, with
      // int overflow wrapping in an unchecked context. A null suffix adds nothing.
      hash += 1000000007 * this.PositionUnit.GetHashCode();
      if (this.PositionUnitString != null) {
         hash += 1000000009 * this.PositionUnitString.GetHashCode();
      }
      hash += 1000000021 * this.Increment.GetHashCode();
      hash += 1000000033 * this.DecimalPlaces.GetHashCode();
      return hash;
   }

   public static bool operator ==(PositionUnitValue lhs, PositionUnitValue rhs) {
      // Casting to object compares references without calling this operator again. The same
      // reference, including both null, counts as equal.
      if ((object)lhs == (object)rhs) {
         return true;
      }
      if ((object)lhs == null || (object)rhs == null) {
         return false;
      }
      return lhs.Equals(rhs);
   }

   public static bool operator !=(PositionUnitValue lhs, PositionUnitValue rhs) {
      return !(lhs == rhs);
   }

}
}
