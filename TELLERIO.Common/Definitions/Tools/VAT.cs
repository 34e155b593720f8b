namespace TELLERIO.Common.Definitions.Tools
{
    /// <summary>
    /// Very basically VAT calculation.
    /// </summary>
    public class VAT
    {
        /// <summary>
        /// VAT rate in percent. By default 19%.
        /// </summary>
        private static double decTaxRate = 19.0;

        /// <summary>
        /// VAT is to include (BRUTTO). By default false (VAT to add or NETTO).
        /// </summary>
        private static bool bTaxInclude = false;

        /// <summary>
        /// Set VAT rate and system property (VAT is to include or VAT is to add).
        /// </summary>
        /// <param name="taxrate">VAT rate in percent.</param>
        /// <param name="TaxInclude">VAT is to include (BRUTTO. VAT is to add (NETTO).</param>
        public static void SetParams(double taxrate, bool TaxInclude)
        {
            decTaxRate = taxrate;
            bTaxInclude = TaxInclude;
        }

        /// <summary>
        ///  Set VAT rate only. System param Tax Include is reset to false.
        /// </summary>
        /// <param name="taxrate">VAT rate in percent.</param>
        public static void SetParams(double taxrate)
        {
            decTaxRate = taxrate;
            bTaxInclude = false;
        }

        /// <summary>
        /// VAT calculation.
        /// </summary>
        /// <param name="decPrice">Price for calculate.</param>
        /// <returns>VAT.</returns>
        public static int Calculate(int decPrice)
        {
            // Inclusive at rate 19, price 119 yields 119*19/119 = 19; exclusive, price 100 yields
            // 19. Rate and mode are static and shared by all callers.
            double dftax;

            if (bTaxInclude)
                dftax = decPrice * decTaxRate / (100 + decTaxRate);
            else
                dftax = decPrice * decTaxRate / 100;
            
            // Math.Round defaults to rounding half to even, so 2.5 becomes 2.
            return (int)System.Math.Round(dftax, 0);
        }
        // retrieve VAT rate from gross and VAT amount
        public static decimal TaxRate(decimal GrossTotals, decimal TaxPayable)
        {
            // Zero tax gives rate 0 without dividing. Gross 119 with tax 19 gives 100 / (119/19 -
            // 1) = 19. Gross equal to tax throws DivideByZeroException.
            if (TaxPayable == 0) return 0;
            return 100/(GrossTotals/(TaxPayable) - 1);
        }



    }
}
