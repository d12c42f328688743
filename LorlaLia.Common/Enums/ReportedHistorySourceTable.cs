/*
 * Only Owner is explicit; PetAlert and FreePetAlert follow as 2 and 3.
 */
namespace LorlaLia.Common.Enums
{
    public enum ReportedHistorySourceTable
    {
        Owner=1,
        PetAlert,
        FreePetAlert
    }
}
