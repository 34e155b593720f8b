/*
 * Declares DiscountBarcodeStamp, a public class with no members or behaviour.
 */
namespace TELLERIO.Common.Definitions.PP60
{
  
    #region LPRPublic DTO Classes

    public class DiscountBarcodeStamp
    {
    }
    
    #endregion
}
