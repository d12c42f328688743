namespace LorlaLia.Dto.Request
{
    public class ReportRequest
    {
        /// <summary>
        /// The ReportedHistorySourceTable value of what is reported.
        /// </summary>
        public int Source { get; set; }

        public int Id { get; set; }

        public string Code { get; set; }

        public int OwnerId { get; set; }

        public string Comment { get; set; }
    }
}
