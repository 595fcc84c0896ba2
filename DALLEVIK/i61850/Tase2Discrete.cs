namespace DALLEVIK.i61850
{
    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2Discrete : Tase2DataAttribute
    {

        /// <summary>
        /// The discrete value is passed as a plain int with no range check on the managed side.
        /// </summary>
        public virtual int DiscreteValue
        {
            get
            {
                unsafe
                {
                    return Module1.cho((dallevik.Tase2Discrete*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.chn((dallevik.Tase2Discrete*)m_pNode, value, AutoWrite);
                }
            }
        }

        /// <summary>
        /// Tase2Discrete Constructor for internal use only.
        /// </summary>
        internal Tase2Discrete() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2TimeStamp : Tase2DataAttribute
    {

        /// <summary>
        /// The raw time is an int. Writes pass AutoWrite, like the other attribute setters.
        /// </summary>
        public virtual int TimeValue
        {
            get
            {
                unsafe
                {
                    return Module1.chm((dallevik.Tase2TimeStamp*)m_pNode);
                }
            }
            set
            {
                unsafe
                {
                    Module1.chl((dallevik.Tase2TimeStamp*)m_pNode, value, AutoWrite);
                }
            }
        }


        /// <summary>
        /// Returns a new object built from the raw int each time; changing it does not update the
        /// node.
        /// </summary>
        public virtual DallevikDateTime DTTimeValue
        {
            get
            {
                DallevikDateTime dt = new DallevikDateTime();

                dt.AssignFromLongUTCTime(TimeValue);
                return dt;
            }
            set
            {
                // Goes through TimeValue, so the same native setter and AutoWrite flag apply.
                TimeValue = value.DateTimeAsLongUTCTime();
            }
        }

        /// <summary>
        /// Tase2TimeStamp Constructor for internal use only.
        /// </summary>
        internal Tase2TimeStamp() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2DiscreteExtended : Tase2DataAttribute
    {

        /// <summary>
        /// Tase2DiscreteExtended Constructor for internal use only.
        /// </summary>
        internal Tase2DiscreteExtended() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2DiscreteQ : Tase2DataAttribute
    {

        /// <summary>
        /// Tase2DiscreteQ Constructor for internal use only.
        /// </summary>
        internal Tase2DiscreteQ() {}
    }


    /// <summary>
    /// Data Attribute
    /// </summary>
    public class Tase2DiscreteQTimeTag : Tase2DataAttribute
    {

        /// <summary>
        /// Tase2DiscreteQTimeTag Constructor for internal use only.
        /// </summary>
        internal Tase2DiscreteQTimeTag() {}
    }
}
