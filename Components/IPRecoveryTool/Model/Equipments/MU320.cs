/*
 * Decodes replies for the MU320 model: Decode hands packets to Base.Decode with the name "MU320"
 * and returns null for any other model or length.
 */
namespace Components.IPRecoveryTool.Model.Equipments
{
    public class MU320 : Base
    {
        #region Constants
        private static readonly string MODEL = "MU320"; 
        #endregion

        #region Constructor
        public MU320(int port) : base(port)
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
