/*
 * Declares the callback signature for reporting cUpdateProgress values with their sender.
 */
namespace Communication
{
    public delegate void delProgress(object sender, cUpdateProgress oUpdateProgress);
}
