/*
 * Picks a template per clsDetalle line: a line with Devoluciones equal to zero takes
 * productWithOffer, and any other value takes product, both from the CollectionView's Resources.
 */
using Xamarin.Forms;
using Blue.Modelo;

namespace Blue.Selectors
{
    public class SelectorNota : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemsView = container as CollectionView;

            if (container != null)
            {
                var detalle = item as clsDetalle;
                // The test is exact equality with zero, so a Devoluciones of -1 or 2 goes to
                // product.
                if (detalle.Devoluciones == 0)
                    return itemsView.Resources["productWithOffer"] as DataTemplate;
                else
                    return itemsView.Resources["product"] as DataTemplate;

            }
            return null;
        }

    }
}
