/*
 * Selects productoUno for inventory items whose Uno is false and productoDos when it is true,
 * reading both templates from the CollectionView's Resources.
 */
using Xamarin.Forms;
using Blue.Modelo;

namespace Blue.Selectors
{
    public class SelectorUnoDos : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemsView = container as CollectionView;
            if (container != null)
            {
                var producto = item as clsInventario;
                if (producto.Uno == false)
                    return itemsView.Resources["productoUno"] as DataTemplate;
                else
                    return itemsView.Resources["productoDos"] as DataTemplate;
            }
            return null;
        }

    }
}
