/*
 * Money value with an amount and a rate; its currency code is a fixed constant whatever IDCurrency
 * holds.
 */
namespace GarlaNix
{
    public class QuaberexMoney
    {
        [DisplayAs("C_CURRENCY_CODE")]
        public string CurrencyCode { get { return "Դ"; } }

        [DisplayAs("C_AMOUNT")]
        public decimal Amount { get; set; }
        [IgnoreRender(true)]
        public byte IDCurrency { get; set; }

        [DisplayAs("C_RATE")]
        public decimal RateToMain { get; set; }
    }
}
