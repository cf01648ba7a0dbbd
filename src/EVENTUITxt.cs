/*
 * Declares a delegate type for callbacks that take one message string.
 */
namespace IXVOTEC.MSRP.KJADataReceive
{
    public delegate void EVENTUITxt(string strMessage);
}
