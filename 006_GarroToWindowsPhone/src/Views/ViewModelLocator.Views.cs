using GarroTo.Windows.Contracts.Views;
using GarroTo.Windows.Phone.Controls;
using GarroTo.Windows.Phone.Views;
using GalaSoft.MvvmLight.Ioc;

namespace GarroTo.Windows.Phone
{
   /// <summary>
   /// The views' registrations, which live with the UI layer.
   /// </summary>
   public partial class ViewModelLocator
   {
      static partial void RegisterViews()
      {
         SimpleIoc.Default.Register<IMainView, MainPage>();
      }
   }
}
