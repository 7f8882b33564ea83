/*
 * Keeps a priority-ordered queue of modal tip requests and shows at most one at a time. The
 * constructor registers the controller with M6Main so that Update polls show every frame. show
 * takes the first request whose priority is not blocked, removes it from the queue and calls its
 * Show with onTipClosed. Blocked requests stay queued until Unblock lets them through. When a tip
 * closes, the callback clears the current tip and starts showNext, which locks input around an
 * immediate show and unlocks it one frame later.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Galletor.Hunter.Framework;
using UnityEngine;

namespace Galletor.Hunter.Controller.ModalTip
{
	public class ModalTipController : IUpdatable
	{
		#region Singleton

		/// <summary>
		/// Built when the type is first used, so M6Main.Instance must already exist for the
		/// constructor's registration to succeed.
		/// </summary>
		private static readonly ModalTipController mInstance = new ModalTipController();

		public static ModalTipController Instance
		{
			get
			{
				return mInstance;
			}
		}

		#endregion

		/// <summary>
		/// 当前情势提示。
		/// </summary>
		private IModalTipRequest mCurrentTip = null;
		/// <summary>
		/// 禁止弹出的类型。
		/// </summary>
		private readonly List<Priority> mBlockedPriorities = new List<Priority>();
		/// <summary>
		/// 待弹情势提示队列。
		/// </summary>
		private readonly List<IModalTipRequest> mPendingRequests = new List<IModalTipRequest>();

		#region Constructor

		private ModalTipController()
		{
			M6Main.Instance.RegisterUpdatable(this);
		}

		#endregion

		#region IUpdatable implementation

		public void Update()
		{
			show();
		}

		#endregion

		/// <summary>
		/// 添加弹出情势提示。
		/// </summary>
		/// <param name="request">弹出情势提示的请求。</param>
		public void Add(IModalTipRequest request)
		{
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			
			// Matching uses the request's Equals; a repeated request is logged and ignored rather
			// than queued twice.
			if (mPendingRequests.Contains(request))
			{
				Debug.LogWarning("The modal tip is already in the queue!");
				return;
			}
			
			// Inserts before the first entry of strictly lower priority, so higher priorities come
			// first and equal ones keep arrival order. For example, queued priorities 3,2,2,1 plus
			// a new 2 give index 3, after both existing 2s. If no entry is lower, FindIndex gives
			// -1 and the request is appended.
			int indexToInsert = mPendingRequests.FindIndex(
				(tipInQueue) => tipInQueue.Priority < request.Priority);
			if(indexToInsert < 0)
			{
				mPendingRequests.Add(request);
			}
			else
			{
				mPendingRequests.Insert(indexToInsert, request);
			}
		}

		/// <summary>
		/// 禁止弹出指定类型的情势提示。
		/// </summary>
		/// <param name="priorities">
		/// 需要禁止弹出的类型，类型可同时指定多种类型。
		/// </param>
		public void Block(params Priority[] priorities)
		{
			foreach (var priority in priorities)
			{
				// Adding a priority twice is a no-op, so one Unblock call always lifts it.
				if (mBlockedPriorities.Contains(priority))
				{
					continue;
				}
				
				mBlockedPriorities.Add(priority);
			}
		}

		/// <summary>
		/// 清除所有队列中的情势提示。
		/// </summary>
		public void Clear()
		{
			// Only the reference is dropped; the tip on screen is not closed here, and its
			// onTipClosed callback can still run later.
			mCurrentTip = null;
			mPendingRequests.Clear();
		}

		/// <summary>
		/// 检查指定类型的情势提示是否受到阻止。
		/// </summary>
		/// <param name="priority">要检查的情势提示类型。</param>
		/// <returns>
		/// <c>true</c>是指定类型的情势提示受到阻止；否则为<c>false</c>。
		/// </returns>
		public bool IsBlocking(Priority priority)
		{
			return mBlockedPriorities.Contains(priority);
		}
		
		/// <summary>
		/// 解除对指定类型的情势提示的弹出阻止。
		/// </summary>
		/// <param name="priorities">
		/// 需要解除阻止的类型，类型可同时指定多种类型。
		/// </param>
		public void Unblock(params Priority[] priorities)
		{
			foreach (var priority in priorities)
			{
				// Removing a priority that was never blocked does nothing.
				mBlockedPriorities.Remove(priority);
			}
		}

		/// <summary>
		/// 情势提示已经关闭。
		/// </summary>
		private void onTipClosed()
		{
			// Cleared before showNext so that show's current-tip check lets the next request
			// through.
			mCurrentTip = null;
			M6Main.Instance.StartCoroutine(showNext());
		}

		/// <summary>
		/// 显示下一个情势提示对话框。
		/// </summary>
		private void show()
		{
			// 情势提示队列为空。
			if (mPendingRequests.Count == 0)
			{
				return;
			}
			
			// 当前情势提示未关闭。
			if (mCurrentTip != null)
			{
				return;
			}
			
			// 获取未被阻止类型的情势提示。
			var unblockedRequests =
				from pending in mPendingRequests
				where !mBlockedPriorities.Contains(pending.Priority)
				select pending;
			// Because of queue order, this is the highest-priority unblocked request. It is null
			// when every queued priority is blocked, and then everything waits.
			IModalTipRequest request = unblockedRequests.FirstOrDefault();
			if (request == null)
			{
				return;
			}
			
			// 移除这个情势提示
			mPendingRequests.Remove(request);
			
			// 设定目前正在显示的情势提示
			mCurrentTip = request;

			// 显示情势提示
			mCurrentTip.Show(onTipClosed);
		}

		private IEnumerator showNext()
		{
			// Input stays locked from this show until the coroutine resumes on the next frame.
			M6Main.Instance.LockInput();
			show();
			yield return null;
			M6Main.Instance.UnlockInput();
		}
	}
}
