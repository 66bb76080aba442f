/*
 * Radio-button list of the data source kinds offered by the data source wizard. Each item's text
 * is HTML made of an icon and a localized name, and its value is the name of a DataSourceType
 * member. On data binding, the items are rebuilt from GetDatasourceTypes, which depends on whether
 * Pixi is installed and on the wizard's entry point. The item matching the container's current
 * type is selected, with the first item as fallback. The wizard container is kept in view state
 * and must be set before DataBind, because Type and GetDatasourceTypes read it.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using Image = welnoRen.UI.Web.Constants.Image;

namespace welnoRen.UI.Web.Controls
{
   /// <summary>
   /// Possible providers for a given wizard data source mode
   /// </summary>
   public class DataProviderList : RadioButtonList
   {
      #region · Protected constants ·
      /// <summary>
      /// View-state key under which the wizard container is stored.
      /// </summary>
      protected const string ContainerKey = "Container";
      #endregion

      #region · Protected methods ·
      #region GetProviderHtml()
      /// <summary>
      /// Fills HtmlFmt with the provider's icon path and localized name. For example, Excel gives
      /// an img tag for its icon, a non-breaking space, then the DatasourceWzdExcel text. Types
      /// without a case return null.
      /// </summary>
      protected static string GetProviderHtml(DataSourceType type)
      {
         string html;

         string imagePath = Image.GetProviderIcon(type);
         switch(type)
         {
            case DataSourceType.Excel:
               html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DatasourceWzdExcel"));
               break;
            case DataSourceType.Access:
               html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DatasourceWzdAccess"));
               break;
            case DataSourceType.Text:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DatasourceWzdText"));
               break;
            case DataSourceType.Ado:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DatasourceWzdAdo"));
               break;
            case DataSourceType.NoDatabase:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DatasourceWzdNoDatabase"));
               break;
            case DataSourceType.Import:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DatasourceWzdUnstructured"));
               break;
            case DataSourceType.Xml:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DataSourceWzdXml"));
               break;
            case DataSourceType.Pixi:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DataSourceWzdPixi"));
               break;
            case DataSourceType.welnoRenOptInService:
					html = string.Format(HtmlFmt,
                                                imagePath,
                                                Resource.GetString("DataSourceWzdEos"));
               break;
           case DataSourceType.SharedList:
               html = string.Format(HtmlFmt,
                                               imagePath,
                                               Resource.GetString("DataSourceWzdSharedList"));
               break;
            default:
               html = null;
               break;
         }
         return html;
      }
      #endregion
      /// <summary>
      /// {0} receives the icon path and {1} the localized label.
      /// </summary>
      protected const string HtmlFmt = "<img src=\"{0}\" />&nbsp;{1}";
      #endregion

      #region · Public properties ·
      #region Container
      public DataSourceWizardContainer Container
      {
        get
        {
           // Returns null when no container has been stored yet.
           object container = ViewState[ContainerKey];
           if(container != null)
              return  (DataSourceWizardContainer)container;
           else 
              return null;
        }
        set { ViewState[ContainerKey] = value; }
      }
      #endregion
      #region Type
      public DataSourceType Type
      {
        // Requires Container to be set; otherwise reading Type throws NullReferenceException.
        get { return Container.Type; }
      }
      #endregion
      #endregion

      #region · Protected methods ·
      #region OnDataBinding
      protected override void OnDataBinding(EventArgs e)
      {
         base.OnDataBinding(e);
         
         // Clearing first keeps repeated binding from duplicating the entries.
         Items.Clear();

         bool bSelected = false;
         foreach (DataSourceType datasourceType in GetDatasourceTypes())
         {
            ListItem item = new ListItem(GetProviderHtml(datasourceType), datasourceType.ToString());
            // The item whose type matches the container's current type is marked as selected.
            if(datasourceType == Type)
            {
               item.Selected = true;
               bSelected = true;
            }
            Items.Add(item);
         }

         // When the current type is not offered, for example NoDatabase under the ImportData entry
         // point, the first item (SharedList) is selected.
         if(!bSelected && Items.Count > 0)
         {
            Items[0].Selected = true;
         }
      }
      #endregion
      #endregion
      #region GetDatasourceTypes
      /// <summary>
      /// The order added here is the display order. With entry point RecordAction or
      /// RecordCondition, the list stops after Ado. With ImportData, Import is added but not
      /// NoDatabase. Any other entry point gets both.
      /// </summary>
      private List<DataSourceType> GetDatasourceTypes()
      {
         List<DataSourceType> datasources = new List<DataSourceType>();

         datasources.Add(DataSourceType.SharedList);
         datasources.Add(DataSourceType.Access);
         datasources.Add(DataSourceType.Excel);
         datasources.Add(DataSourceType.Text);
         datasources.Add(DataSourceType.Xml);
         // Pixi appears only when the server reports it installed; it sits between Xml and the
         // opt-in service.
         if (welnoRen.Model.Server.HasPixiInstalled)
         {
            datasources.Add(DataSourceType.Pixi);
         }

         datasources.Add(DataSourceType.welnoRenOptInService);
         datasources.Add(DataSourceType.Ado);

         if (this.Container.EntryPoint != DataSourceWizardEntry.RecordAction
               && this.Container.EntryPoint != DataSourceWizardEntry.RecordCondition)
         {
            datasources.Add(DataSourceType.Import);

            // No database only applies to mails. Not applying to forms nor to lists!!
            if (this.Container.EntryPoint != DataSourceWizardEntry.ImportData)
            {
               datasources.Add(DataSourceType.NoDatabase);
            }
         }

         return datasources;
      }
      #endregion
   }
}
