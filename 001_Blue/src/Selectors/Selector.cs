/*
 * Chooses a CollectionView item template for an inventory item: an item whose Cuantos is above
 * zero gets the productWithOffer resource, others get product, both looked up in the
 * CollectionView's own Resources.
 */
using Xamarin.Forms;
using Blue.Modelo;

namespace Blue.Selectors
{
    public class Selector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemsView = container as CollectionView;
            
            if (container != null)
            {
                var producto = item as clsInventario;
                // Cuantos of 3 yields productWithOffer; 0 or a negative value yields product.
                if (producto.Cuantos > 0)
                    return itemsView.Resources["productWithOffer"] as DataTemplate;
                else
                    return itemsView.Resources["product"] as DataTemplate;

            }
            return null;
        }

    }
}
