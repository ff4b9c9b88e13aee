/*
 * Shopping list screen backed by a static Items list that all instances share. The first Init
 * loads the list from an XML file under persistentDataPath/lists, named by ListUserId, and
 * requests it from the web only when that load yields no items. Update polls the request; a
 * response is split into lines, replaces Items with every entry unselected, is saved, and is
 * rebound to the scroll list. Clicking a row writes its selection back into Items and saves again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using BelveRio.Core;

namespace Selnetor.StoryBuilder.Views
{
    public class ShoppingListPage : MonoBehaviour
    {
        /// <summary>
        /// Names both the saved file and the id sent with the web request.
        /// </summary>
        public static string ListUserId = "16630";

        private UnityXmlService<string> ListRequest = new UnityXmlService<string>();

        public RectTransform EmptyDataLine;

        public ScrollableItemList scrollList;

        private SelnetorUI View;

        private bool hasInitialized = false;

        private ActionTimer timer;

        public class ShoppingListItem
        {
            public string Name { get; set; }
            public int Index { get; set; }
            public bool Selected { get; set; }
        }

        public static List<ShoppingListItem> Items = new List<ShoppingListItem>();

        /// <summary>
        /// Rebuilds from scratch; Index is the item's position, which BindData uses as each row's
        /// value and to look its selection back up.
        /// </summary>
        public static void SetAllItems(string[] list)
        {
            Items.Clear();
            for (int i = 0; i < list.Length; i++)
            {
                Items.Add(new ShoppingListItem() {
                    Name = list[i],
                    Index = i,
                    Selected = false
                });
            }
            PersistListData();
        }

        public static void SetItemSelected(int index, bool isSelected)
        {

            // Only indexes below Items.Count change an item, but the list is written to disk
            // either way.
            if (index < Items.Count)
            {
                Items[index].Selected = isSelected;
            }
            PersistListData();
        }

        private static string GetListFolderPath(){
            return System.IO.Path.Combine(Application.persistentDataPath, "lists");
        }

        /// <summary>
        /// Overwrites the whole file on each call, creating the lists folder first if it is absent.
        /// </summary>
        private static void PersistListData() {
            string data = UnityXmlService<List<ShoppingListItem>>.Serialize(Items);
            string path = GetListFolderPath();
  
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            string filepath = System.IO.Path.Combine(path, ListUserId);
            System.IO.File.WriteAllText(filepath, data);
        }

        /// <summary>
        /// A missing file, a null result or any exception leaves Items as a new empty list, which
        /// makes Init fall back to the web.
        /// </summary>
        public static void LoadPersistedListData() {
            try
            {
                string path = GetListFolderPath();
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                string filepath = System.IO.Path.Combine(path, ListUserId);

                if(System.IO.File.Exists(filepath))
                {
                    List<ShoppingListItem> list = UnityXmlService<List<ShoppingListItem>>.Deserialize( System.IO.File.ReadAllText(filepath));
                    
                    if(list != null)
                    {
                        Items = list;
                        Debug.Log("loaded list");
                        return;
                    }
                }
            }
            catch(System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
            

            Debug.Log("Couldn't load list");
            Items = new List<ShoppingListItem>();
        }

        public void Start()
        {
                Init();
        }

        public void LoadData()
        {
            Debug.Log("loading from web");
            ListRequest.StartRawRequest(string.Format("http://list.shoppinglist.example/home/list?id={0}", ListUserId));
        }

        private string[] ParseTextBlob(string rawText) {
            // Splits on CRLF, CR or LF and drops blank lines, so "milk\r\n\r\neggs" gives two
            // items; null gives an empty array.
            return rawText == null? new string[]{}: rawText.Split(new string[] { System.Environment.NewLine, "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        public void Update()
        {
            // The body runs only on frames where AttemptResolveReesponse returns true.
            if (ListRequest.AttemptResolveReesponse())
            {
               
                string[] list = ParseTextBlob(ListRequest.DownloadedString);
                
                SetAllItems(list);
                BindData(ShoppingListPage.Items);
            }
        }

        public void BindData(List<ShoppingListItem> data)
        {
            // Each row shows Name and carries Index as its value; the loop then restores each
            // row's selection by that index.
            this.scrollList.BindableList.BindList(data.AsEnumerable(),
                (x) => x.Name,
                (x) => { return x.Index; });

            foreach (var item in this.scrollList.BindableList.boundItems)
            {
                item.SetSelected(Items[(int)item.Value].Selected);
            }
            EmptyDataLine.gameObject.SetActive(data.Count < 1);
        }

        /// <summary>
        /// Rebinds every time the page is shown, so the rows reflect the current Items.
        /// </summary>
        public void UiActivated()
        {
            Init();

            //re bind here to update
            BindData(ShoppingListPage.Items);
        }

        public void Init()
        {
            // Runs once per instance; both Start and UiActivated call it.
            if (hasInitialized)
            {
                return;
            }
            hasInitialized = true;
            timer = new ActionTimer(0.2f, LoadData);
            timer.AccurateMode = true;
            View = new SelnetorUI(this);
             
            this.scrollList.BindableList.TrackSelection = true;
            this.scrollList.BindableList.OnItemClicked = (item) => {
                Debug.Log(item.Selected);
                SetItemSelected((int)item.Value, item.Selected);
            };
            LoadPersistedListData();
            if (Items.Count < 1)
            {
                LoadData();
            }
          
        }
    }
    
}
