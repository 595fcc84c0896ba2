/*
 * View model for a user label column of binary objects, holding the row data and the column widths
 * the view binds to. Setting UserLabelMaxLength picks widths for the two known label lengths and
 * raises change notifications so the view resizes.
 */
using System.Collections.ObjectModel;
using Components.Base.Objects;
using Components.Base.Util;

namespace Components.Base.ViewModel
{

    /// <summary>
    /// User label Header column User Label
    /// </summary>
    public class UserLabelViewModel : ControlViewModelBase
    {

        #region Fields

        private int userLabelMaxLenght;
        private int userLabelWidth;
        private int textBoxWidth;
        #endregion

        #region Properties
        public ObservableCollection<BinaryObject> Data
        {
            get { return data; }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        private ObservableCollection<BinaryObject> data;

        public string UserLabelHeader { get { return Base.Properties.Resources.User_Label; } }

        public string BinaryTypeHeader
        {
            get { return binaryTypeHeader; }
            // Unlike the other settable properties, this setter raises no change notification.
            set { binaryTypeHeader = value; }
        }
        private string binaryTypeHeader;

        public int UserLabelWidth
        {
            get { return userLabelWidth; }
            set
            {
                userLabelWidth = value;
                RaisePropertyChanged("UserLabelWidth");
            }
        }

        public int TextBoxWidth
        {
            get { return textBoxWidth; }
            set
            {
                textBoxWidth = value;
                RaisePropertyChanged("TextBoxWidth");
            }
        }


        /// <summary>
        /// Maximum Length of the User Label.
        ///   Version A  -== 12
        ///   Version B  - == 32
        /// </summary>
        public int UserLabelMaxLength
        {
            get { return userLabelMaxLenght; }
            set
            {
                userLabelMaxLenght = value;
                // Widths are updated before the length notification, so bindings already see the
                // matching widths when the length change arrives.
                UpdateValues();
                RaisePropertyChanged("UserLabelMaxLength");
            }
        }


        #endregion
        #region Methods
        /// <summary>
        /// refresh View width
        /// </summary>
        private void UpdateValues()
        {
            // Only lengths 12 and 32 change the widths. Any other value keeps the previous widths,
            // but the notifications below are still raised. Example: a length of 32 gives a text
            // box 280 wide inside a column 295 wide, which is 15 wider.
            if (userLabelMaxLenght == Constants.USER_LABEL_LENGTH)
            {
                TextBoxWidth = 160;
                UserLabelWidth = 175;
            }
            else if (userLabelMaxLenght == Constants.NEW_USER_LABEL_LENGTH)
            {
                TextBoxWidth = 280;
                UserLabelWidth = 295;
            }
            RaisePropertyChanged("TextBoxWidth");
            RaisePropertyChanged("UserLabelWidth");
        } 
        #endregion
    }


}
