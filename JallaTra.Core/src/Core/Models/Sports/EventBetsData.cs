namespace JallaTra.Core.Models
{
    /// <summary>
    /// Interface bundling one game, one bet card and one market.
    /// </summary>
    public interface IEBMyBetData
    {
        EBGame thisGame { get; set; }
        EBCard thisBet { get; set; }
        EBMarket thisMarket { get; set; }
    }
}
