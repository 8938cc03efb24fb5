/*
 * Result codes: OK is zero and NoFile is one.
 */
namespace USB_C_Dock_Firmware_Update_tool
{
    public enum ErrorMsg
    {
        OK=0,
        NoFile
    }
}
