/*
 * Decodes replies for the DR60 model: Decode hands packets to Base.Decode with the name "DR60" and
 * returns null for any other model or length.
 */
namespace Components.IPRecoveryTool.Model.Equipments
{
    public class DR60 : Base
    {
        #region Constants
        private static readonly string MODEL = "DR60"; 
        #endregion

        #region Constructor
        public DR60(int port) : base(port)
        {
        }
        #endregion

        #region Methods
        public new static Query_Response Decode(byte[] packet)
        {
            return Decode(packet, MODEL);
        } 
        #endregion
    }
}
