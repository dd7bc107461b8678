using System.Linq;

namespace Elnebex.Lib.Objects.Functions.Pricing
{
    /// The base interface for pricing of a function, or partially of a function.
    public interface IPricing
    {
        /// The ID, base from either <see cref="ElnebexReference"/> type.
        public string Id { get; }

        /// Computes the price, or null if the price cannot be determined.
        public decimal? GetPrice(ElnebexValueMap input);
    }
}
