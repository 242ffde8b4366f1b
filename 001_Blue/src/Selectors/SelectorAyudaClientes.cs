/*
 * Alternates row templates for clients: a clsClientes whose Uno is false gets the light resource
 * from the CollectionView's Resources, and one whose Uno is true gets dark.
 */
using Xamarin.Forms;
using Blue.Modelo;

namespace Blue.Selectors
{
    public class SelectorAyudaClientes : DataTemplateSelector
    {
        
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemsView = container as CollectionView;
            if (container != null)
            {
                var cliente = item as clsClientes;
                if (cliente.Uno==false)
                    return itemsView.Resources["light"] as DataTemplate;
                else
                    return itemsView.Resources["dark"] as DataTemplate;
            }
            return null;
        }

    }
}
