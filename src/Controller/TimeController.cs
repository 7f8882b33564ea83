/*
 * Counts down the time until the next bag cell opens, one second at a time, on a coroutine of this
 * MonoBehaviour. StartTime reads the duration for a cell index from the bag config and restarts
 * UpdateTime. When the count reaches zero, OnTimeOk records the index, stops the coroutine and
 * posts an expansion request. On success it advances to the next index and starts again, so cells
 * open in sequence.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model;
using Galletor.Hunter.Util;
using Galletor.Hunter.View;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Controller
{
    public class TimeController : MonoBehaviour
    {

	
        /// <summary>
        /// Set in Awake, so it points at the most recently awakened component.
        /// </summary>
        public static TimeController _instance;
        private int _time;

        private int _index;
        private List<int> _indexAll = new List<int>();

        /// <summary>
        /// BagTime and GetTime both expose the remaining seconds.
        /// </summary>
        public int BagTime
        {
            get
            {
                return this._time;
            }
            set
            {
                this._time = value;
            }
        }

        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        public List<int> IndexAll
        {
            get
            {
                return this._indexAll;
            }
            set
            {
                this._indexAll = value;
            }
        }

        public void Awake()
        {
            _instance = this;
        }
			
        public void StartTime(int time, int index)
        {
            // Stopped by name first so only one countdown runs; name-based stop works because the
            // coroutine is started by name.
            base.StopCoroutine("UpdateTime");

            // The duration comes from the config's times string for this index; int.Parse throws
            // if that string is not numeric.
            this._time = int.Parse(Singleton<StaticHttpData>.Instance.GetBag(index).times);
						
            this._index = index;

            base.StartCoroutine("UpdateTime");
        }


        public void CloseTime()
        {
            base.StopCoroutine("UpdateTime");
        }

        public int GetTime(){

            return this._time;

        }

        private IEnumerator UpdateTime()
        {
            // The first decrement comes after one second, so a time of 3 reaches zero and fires
            // OnTimeOk about three seconds after start. A time of 0 just idles.
            yield return new WaitForSeconds(1f);
						
            while (true)
            {

                if (this._time > 0)
                {
									
                    this._time--;
								
                    if (this._time == 0)
                    {
                        // IndexAll grows by one entry for each countdown that finishes.
                        this._indexAll.Add(this._index);
                        this.OnTimeOk();
                    }

                }
								
                yield return new WaitForSeconds(1f);

            }
        }
			
				
        public void OnTimeOk()
        {
						
            base.StopCoroutine("UpdateTime");

            WWWForm itemForm = new WWWForm();

            // Sends the finished index as the order number with type "1" and an empty coins field.
            itemForm.AddField("orderNum", this._index.ToString());

            itemForm.AddField("type", "1");

            itemForm.AddField("coins", string.Empty);
			
            HTTP.json(Galletor.Hunter.Framework.Config.Config.HTTPROOT + UrlConfig.PACKAGE_EXPAND, itemForm, (ret) =>
            {

					
                // A non-empty message is treated as failure and only displayed; the index stays
                // and no new countdown starts.
                if (!string.IsNullOrEmpty(ret.msg))
                {

                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);

                }
                else
                {
						
                    // On success, moves to the next cell and restarts with that cell's configured
                    // time.
                    this._index = this._index + 1;

                    this.StartTime(int.Parse(Singleton<StaticHttpData>.Instance.GetBag(this._index).times), this._index);
						

                }



            }, false, false);

        }
    }
}
