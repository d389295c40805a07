namespace DashboardMelvotor.Attributes
{
    /// <summary>
    /// The body that General, Kpis and Companies answer with, for data and for error messages.
    /// </summary>
    public class d_HTTPRequestStatus<T>
    {
        public T Data { get; set; }

        public d_HTTPRequestStatus(T p_Data)
        {
            Data = p_Data;
        }
    }
}
