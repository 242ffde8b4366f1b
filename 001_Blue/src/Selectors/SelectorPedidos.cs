/*
 * Maps an order's FP code to a template in the CollectionView's Resources: CONT to Contado, REG to
 * Regalos, CRED to Credito and CONS to Consignado.
 */
using Xamarin.Forms;
using Blue.Modelo;

namespace Blue.Selectors
{
    public class SelectorPedidos : DataTemplateSelector
    {
        
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var itemsView = container as CollectionView;
            if (container != null)
            {
                clsPedido pedido = item as clsPedido;
                if (pedido.FP == "CONT")
                    return itemsView.Resources["Contado"] as DataTemplate;
                if (pedido.FP == "REG")
                    return itemsView.Resources["Regalos"] as DataTemplate;
                if (pedido.FP == "CRED")
                    return itemsView.Resources["Credito"] as DataTemplate;
                if (pedido.FP == "CONS")
                    return itemsView.Resources["Consignado"] as DataTemplate;

            }
            // Reached when there is no container and also when FP matches none of the four codes;
            // the comparisons are exact and case-sensitive, so "cont" or a null FP ends here.
            return null;
        }

    }
}
