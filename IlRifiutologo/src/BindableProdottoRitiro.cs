/*
 * Holds bindable state for one entry: an index, a volume limit, a list of ProdottoRitiro and the
 * one selected from that list. Each setter returns early on an equal value, so notifications fire
 * only on a real change. Setting SelectedProdotto raises notifications for both itself and the
 * derived IdProdottoSelezionato. The overridden OnPropertyChanged then runs OnSelectionChanged
 * once, after the SelectedProdotto notification.
 */
namespace IlRifiutologo
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Xamarin.Forms;

    public class BindableProdottoRitiro : BindableObject
    {
        private int _indice;

        private double _maxVolume;

        private List<ProdottoRitiro> _prodotti = new List<ProdottoRitiro>();

        private ProdottoRitiro _selectedProdotto;

        /// <summary>
        /// Public field, not a bindable property. A delegate assigned here runs after each change
        /// of SelectedProdotto, and null means nothing runs.
        /// </summary>
        public Action OnSelectionChanged = null;

        public int Indice
        {
            get => this._indice;

            set
            {
                if (this._indice == value)
                {
                    return;
                }

                this._indice = value;
                OnPropertyChanged(nameof(Indice));
            }
        }

        /// <summary>
        /// Null when nothing is selected. It has no setter, so the SelectedProdotto setter raises
        /// its change notification.
        /// </summary>
        public int? IdProdottoSelezionato => this.SelectedProdotto?.Id;

        public double MaxVolume
        {
            get => this._maxVolume;
            set
            {
                if (this._maxVolume == value)
                {
                    return;
                }

                this._maxVolume = value;
                OnPropertyChanged(nameof(MaxVolume));
            }
        }

        public ProdottoRitiro SelectedProdotto
        {
            get => this._selectedProdotto;
            set
            {
                // object.Equals accepts null on either side, so clearing an already empty
                // selection is skipped; otherwise it defers to ProdottoRitiro's Equals.
                if (object.Equals(this._selectedProdotto, value))
                {
                    return;
                }

                this._selectedProdotto = value;
                OnPropertyChanged(nameof(IdProdottoSelezionato));
                OnPropertyChanged(nameof(SelectedProdotto));
            }
        }

        public List<ProdottoRitiro> Prodotti
        {
            get => this._prodotti;
            set
            {
                // List<T> compares by reference, so adding to or removing from the current list in
                // place raises no notification; only assigning a different list does.
                if (object.Equals(this.Prodotti, value))
                {
                    return;
                }

                this._prodotti = value;
                OnPropertyChanged(nameof(Prodotti));
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only the SelectedProdotto notification starts the callback, not the
            // IdProdottoSelezionato one raised just before it, so the callback runs once per
            // selection change.
            if (propertyName == nameof(SelectedProdotto))
            {
                this.OnSelectionChanged?.Invoke();
            }
        }
    }
}
