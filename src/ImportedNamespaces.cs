// Namespaces the first-commit files import but read nothing from: declared here so that their using lines resolve.

namespace Common.Controller
{
}

namespace Common.Helper
{
}

namespace Common.Resources
{
}

namespace Common.Resources.Images
{
}

namespace Galtatia.Clubcard
{
}

namespace Galtatia.Clubcard.Contacts
{
}

namespace Galtatia.Common.Analytics
{
}

namespace Galtatia.Common.Commands
{
}

namespace Galtatia.Common.Logging
{
}

namespace Galtatia.Common.Model
{
}

namespace Galtatia.Common.Navigation
{
}

namespace Galtatia.Common.Network
{
}

namespace Galtatia.Common.Providers.Interfaces
{
}

namespace Galtatia.Common.Service.ControllerServices
{
}

namespace Galtatia.Common.Services
{
}

namespace Galtatia.Common.Utils
{
}

namespace Galtatia.Common.VOs
{
}

namespace Galtatia.Common.ViewControllers
{
}

namespace Galtatia.Common.Web
{
}

namespace Galtatia.Common.iOSControllers
{
}

namespace Galtatia.Core.Utilities.DependencyResolver
{
}

namespace Galtatia.iOS.Analytics
{
}

namespace Galtatia.iOS.Analytics.Ably
{
}

namespace Galtatia.iOS.BusinessLayer.Analytics.LiveLabels
{
}

namespace Galtatia.iOS.Clubcard.Contacts
{
}

namespace Galtatia.iOS.Common
{
}

namespace Galtatia.iOS.Common.PopUps
{
}

namespace Galtatia.iOS.Core.Data
{
}

namespace Galtatia.iOS.Data.Domain
{
}

namespace Galtatia.iOS.ErrorHandling
{
}

namespace Galtatia.iOS.Grocery.Framework.State
{
}

namespace Galtatia.iOS.MVC
{
}

namespace Galtatia.iOS.Messaging
{
}

namespace Galtatia.iOS.Net
{
}

namespace Galtatia.iOS.Resources
{
}

namespace Galtatia.iOS.ServiceLayer
{
}

namespace Galtatia.iOS.ServiceLayer.Routing
{
}

namespace Galtatia.iOS.Services.JSONScraping
{
}

namespace Galtatia.iOS.Settings
{
}

namespace Galtatia.iOS.SideMenu
{
}

namespace Galtatia.iOS.UI.Common
{
}

namespace Galtatia.iOS.UI.Controllers
{
}

namespace Galtatia.iOS.UI.CustomViews
{
}

namespace Galtatia.iOS.UI.Extensions
{
}

namespace Galtatia.iOS.UI.ViewControllers
{
}

namespace Galtatia.iOS.Views
{
}

namespace Grocery.Clubcard.Bridge
{
}

namespace Grocery.Common.Command
{
}

namespace Grocery.Common.Controls
{
}

namespace Grocery.Common.Fonts
{
}

namespace Grocery.Common.Images
{
}

namespace Grocery.Common.Model
{
}

namespace Grocery.Core.Data.Domain
{
}

namespace Grocery.Core.Entity.Tactical
{
}

namespace Grocery.IOS.UI
{
}

namespace Grocery.Resources.Brands
{
}

namespace Grocery.Resources.Grocery
{
}

namespace Grocery.SSO
{
}

namespace Grocery.Services.Core.UpdateProduct
{
}

namespace Grocery.State
{
}

namespace Grocery.iOS.Addons
{
}

namespace Grocery.iOS.Analytics
{
}

namespace Grocery.iOS.Components
{
}

namespace Grocery.iOS.Dialog
{
}

namespace Grocery.iOS.Extensions
{
}

namespace Grocery.iOS.PopOver
{
}

namespace Grocery.iOS.Utilities
{
}

namespace MonoTouch.DesignerServices
{
}

namespace NorleVio.ADMS
{
}

namespace NorleVio.Clubcard
{
}

namespace NorleVio.Clubcard.Api.ResponseVOs
{
}

namespace NorleVio.Clubcard.Core.Entities
{
}

namespace NorleVio.Clubcard.Entity
{
}

namespace NorleVio.Clubcard.Service
{
}

namespace NorleVio.Clubcard.VO
{
}

namespace NorleVio.Common.Analytics
{
}

namespace NorleVio.Common.Constants
{
}

namespace NorleVio.Common.Messages
{
}

namespace NorleVio.Common.Messages.Entity
{
}

namespace NorleVio.Common.Messages.Message
{
}

namespace NorleVio.CommonComponents.Controllers
{
}

namespace NorleVio.Core.ActionProvider
{
}

namespace NorleVio.Core.Common.ViewContext
{
}

namespace NorleVio.Core.Config
{
}

namespace NorleVio.Core.ContextHandling
{
}

namespace NorleVio.Core.Contracts
{
}

namespace NorleVio.Core.Dashboard
{
}

namespace NorleVio.Core.Data.Domain
{
}

namespace NorleVio.Core.ErrorHandling
{
}

namespace NorleVio.Core.Exceptions
{
}

namespace NorleVio.Core.IAPIServiceGateways
{
}

namespace NorleVio.Core.IOC
{
}

namespace NorleVio.Core.Managers
{
}

namespace NorleVio.Core.Orders
{
}

namespace NorleVio.Core.Presentation.Config
{
}

namespace NorleVio.Core.Providers
{
}

namespace NorleVio.Core.ResponseVOs
{
}

namespace NorleVio.Core.UI.iOS
{
}

namespace NorleVio.Core.Utilities
{
}

namespace NorleVio.Core.Utils
{
}

namespace NorleVio.CustomException
{
}

namespace NorleVio.Grocery.API
{
}

namespace NorleVio.Grocery.API.SHCOrder
{
}

namespace NorleVio.Grocery.Action
{
}

namespace NorleVio.Grocery.ActionVOs.Tactical
{
}

namespace NorleVio.Grocery.Api.BusinessEntities.ResponseVOs
{
}

namespace NorleVio.Grocery.Api.ResponseVOs
{
}

namespace NorleVio.Grocery.AssociatedProductsVOs
{
}

namespace NorleVio.Grocery.Contracts
{
}

namespace NorleVio.Grocery.Dao
{
}

namespace NorleVio.Grocery.DataCmdRequestVOs
{
}

namespace NorleVio.Grocery.DataContainer
{
}

namespace NorleVio.Grocery.DataEnums
{
}

namespace NorleVio.Grocery.DataManager
{
}

namespace NorleVio.Grocery.Dataservices.EndPoints
{
}

namespace NorleVio.Grocery.Entity.Booking
{
}

namespace NorleVio.Grocery.Entity.Config
{
}

namespace NorleVio.Grocery.Entity.Dao
{
}

namespace NorleVio.Grocery.Entity.Identity
{
}

namespace NorleVio.Grocery.Entity.Reference
{
}

namespace NorleVio.Grocery.Entity.Retail
{
}

namespace NorleVio.Grocery.Entity.Strategic
{
}

namespace NorleVio.Grocery.Entity.Tactical.PersonalShopper
{
}

namespace NorleVio.Grocery.Entity.Tation
{
}

namespace NorleVio.Grocery.EntityMapperService
{
}

namespace NorleVio.Grocery.HttpCmds.Tactical
{
}

namespace NorleVio.Grocery.Mobile.iOS
{
}

namespace NorleVio.Grocery.RedeemVoucher
{
}

namespace NorleVio.Grocery.Resources
{
}

namespace NorleVio.Grocery.ResponseVOs.Tactical
{
}

namespace NorleVio.Grocery.Service
{
}

namespace NorleVio.Grocery.Services.Tactical
{
}

namespace NorleVio.Grocery.Util
{
}

namespace NorleVio.Grocery.VO
{
}

namespace NorleVio.Grocery.VOFactory.Strategic
{
}

namespace NorleVio.Grocery.VOFactory.Tactical
{
}

namespace NorleVio.Grocery.VOs.App
{
}

namespace NorleVio.Grocery.ValueObjects
{
}

namespace NorleVio.Grocery.Web.iOS
{
}

namespace NorleVio.Grocery.WebServices
{
}

namespace NorleVio.Grocery.Wrappers.Delegates
{
}

namespace NorleVio.Grocery.Wrappers.Managers
{
}

namespace NorleVio.IOS.Core.Common.PersistentData
{
}

namespace NorleVio.IOS.Core.CoreVCs
{
}

namespace NorleVio.IOS.Core.Logging
{
}

namespace NorleVio.IOS.Core.Presentations
{
}

namespace NorleVio.IOS.Core.Support
{
}

namespace NorleVio.IOS.Core.UI
{
}

namespace NorleVio.IOS.Core.Utils
{
}

namespace NorleVio.IOS.Core.Views
{
}

namespace NorleVio.Identity.Entities
{
}

namespace NorleVio.Identity.Interfaces
{
}

namespace NorleVio.Identity.Protocol
{
}

namespace NorleVio.Lib.Core
{
}

namespace Settings
{
}

namespace Zendarel.iOS.FilterTemplate.Utils
{
}
