/*
 * Product record with a barcode, a spaced-out display form of that barcode, and a list of parts,
 * each tied to a macro-product.
 */
using System.Collections.Generic;
using System.Text;

namespace IlRifiutologo
{
    public class Articolo
    {
        public string Barcode { get; set; }
        public string BarcodeLarge => GetBarcodeLarge();
        public string Descrizione { get; set; }
        public bool IsDescrizioneVisibile => !string.IsNullOrEmpty(Descrizione);
        public string Nome { get; set; }

        /// <summary>
        /// Puts a space between characters and drops a '0' only when it is in the first position.
        /// "08001234" becomes "8 0 0 1 2 3 4", "0" becomes "", and a null or empty barcode returns
        /// "".
        /// </summary>
        private string GetBarcodeLarge()
        {
            if(string.IsNullOrEmpty(Barcode))
            {
                return string.Empty;
            }

            StringBuilder barcodeLarge = new StringBuilder();

            for (int i = 0; i < Barcode.Length; i++)
            {
                if (i == 0 && Barcode[i] != '0' || i > 0)
                {
                    if (i != Barcode.Length - 1)
                    {
                        barcodeLarge.Append($"{Barcode[i]} ");
                    }
                    else
                    {
                        barcodeLarge.Append($"{Barcode[i]}");
                    }
                }
            }

            return barcodeLarge.ToString();
        }
        
        public IList<ProductPart> Parts { get; set; } = new List<ProductPart>();
    }

    public class ProductPart
    {
        private string _nome;
        public string Nome
        {
            get => _nome;
            set
            {
                // A null assignment is ignored, so the previous name is kept. Any other value is
                // stored after passing through StringUtility.CapitalizeFirstLetter.
                if (value != null)
                {
                    _nome = StringUtility.CapitalizeFirstLetter(value);
                }
            }
        }
        public string Descrizione { get; set; }
        public MacroProdottoConferimento MacroProdotto { get; set; }
    }
}
