namespace System
{
    // Summary:
    //     Represents a tuple, that is, a data structure that has a specific number and
    //     sequence of typed fields.
    // Type parameters:
    //   TFirst:
    //     The type of the tuple's first field.
    //
    //   TSecond:
    //     The type of the tuple's second field.
    [Serializable]
    internal struct Tuple<TFirst, TSecond> : IEquatable<Tuple<TFirst, TSecond>>
    {
        // Summary:
        //     Gets the value of the tuple object's first component. This property is read-only.
        //
        // Returns:
        //     The value of the current tuple object's first component.
		public TFirst First
        {
            // The setters are private, so the components cannot be changed one by one after
            // construction. A whole tuple can still be overwritten by assignment.
            get;
            private set;
        }

        //
        // Summary:
        //     Gets the value of the tuple object's second component. This property is read-only.
        //
        // Returns:
        //     The value of the current tuple object's second component.
        public TSecond Second
        {
            get;
            private set;
        }

        // Summary:
        //     Initializes a new tuple.
        //
        // Parameters:
        //   first:
        //     The value of the tuple object's first component.
        //
        //   second:
        //     The value of the tuple object's second component.
		public Tuple(TFirst first, TSecond second) : this()
		{
            // The constructor chains to this() so the struct is fully zeroed before the
            // auto-property setters run.
            First = first;
            Second = second;
        }

        //
        // Summary:
        //     Returns a value that indicates whether the current tuple object is equal to
        //     a specified object.
        //
        // Parameters:
        //   obj:
        //     The object to compare with the current tuple object.
        //
        // Returns:
        //     true if the current instance is equal to the specified object; otherwise, false.
        public override bool Equals(object obj)
        {
            // A boxed tuple with different type arguments is never equal, even when its components
            // would compare equal.
            return obj != null && obj is Tuple<TFirst, TSecond> && Equals((Tuple<TFirst, TSecond>)obj);
        }

        //
        // Summary:
        //     Returns a value that indicates whether the current tuple object is equal to
        //     a specified tuple.
        //
        // Parameters:
        //   other:
        //     The tuple to compare with this instance.
        //
        // Returns:
        //     true if the current instance is equal to the specified tuple; otherwise, false.
        public bool Equals(Tuple<TFirst, TSecond> other)
        {
            // The tuple is a struct, so the argument can never be null. EqualityComparer.Default
            // copes with null components, and two null components compare equal.
            return
                System.Collections.Generic.EqualityComparer<TFirst>.Default.Equals(other.First, First)
                   && System.Collections.Generic.EqualityComparer<TSecond>.Default.Equals(other.Second, Second);
        }

        //
        // Summary:
        //     Calculates the hash code for the current tuple object.
        //
        // Returns:
        //     A 32-bit signed integer hash code.
        public override int GetHashCode()
        {
            // The hash is built from the same comparers Equals uses, so equal tuples always hash
            // alike. The multiplications may overflow and wrap silently, and null components hash
            // as 0.
            var hashCode = 2049903426;
            hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<TFirst>.Default.GetHashCode(First);
            return hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<TSecond>.Default.GetHashCode(Second);
        }

        //
        // Summary:
        //     Returns a string that represents the value of this tuple instance.
        //
        // Returns:
        //     The string representation of this tuple object.
        public override string ToString()
        {
            // The doubled braces print literal braces, so a tuple of 1 and "a" prints as { First =
            // 1, Second = a }.
            return string.Format("{{ First = {0}, Second = {1} }}", First, Second);
        }
    }
}
