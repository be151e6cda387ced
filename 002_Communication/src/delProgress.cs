namespace Communication
{
    public delegate void delProgress(object sender, Communication.cUpdateProgress oUpdateProgress);
}
