using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Содержит методы прослушки событий.
	/// </summary>
	public static class ActiveModelListenExtensions
	{
		#region Подписка на одну свойство модели. Методы Listen

		/// <summary>
		/// Прослушивает события свойств для модели. Параметр <paramref name="action"/> вызывается на любые свойства.
		/// </summary>
		/// <typeparam name="TModel">Тип прослушиваемой модели.</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Listen<TModel>(this TModel model, Action<string> action)
			where TModel : INotifyPropertyChanged
		{
			// The handler is kept in a variable so that exactly this instance can be removed on
			// dispose.
			var handler = new PropertyChangedEventHandler((sender, args) => { action(args.PropertyName); });
			model.PropertyChanged += handler;
			return model.Disposable(m => { m.PropertyChanged -= handler; });
		}

		/// <summary>
		/// Прослушивает события свойств для модели. Параметр <paramref name="action"/> вызывается на свойство вызванное в выражении <paramref name="getter1"/>.
		/// </summary>
		/// <typeparam name="TModel">Тип прослушиваемой модели.</typeparam>
		/// <typeparam name="TValue">Тип возвращаемый <paramref name="getter1"/>.</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="getter1">Получатель свойств.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action action)
			where TModel : INotifyPropertyChanged
		{
			string memberName = model.GetPropertyName(getter1);
			return model.Listen(propName =>
			{
				// Only an exact name match triggers the action. A notification with a null or
				// empty name, which some models raise for all properties, does not trigger it.
				if (propName == memberName)
				{
					action();
				}
			});
		}

		/// <summary>
		/// Прослушивает события свойств для модели. Параметр <paramref name="action"/> вызывается на свойство вызванное в выражении <paramref name="getter1"/>.
		/// </summary>
		/// <typeparam name="TModel">Тип прослушиваемой модели.</typeparam>
		/// <typeparam name="TValue">Тип возвращаемый <paramref name="getter1"/>.</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="getter1">Получатель свойств.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Listen<TModel, TValue>(this TModel model, Expression<Func<TModel, TValue>> getter1, Action<TModel> action) where TModel : INotifyPropertyChanged
		{
			TModel model1 = model;
			string memberName = model1.GetPropertyName(getter1);
			return model1.Listen(propName =>
			{
				if (propName == memberName)
				{
					action(model);
				}
			});
		}

		/// <summary>
		/// Прослушивает события свойств для модели. Параметр <paramref name="action"/> вызывается на свойство вызванное в выражении <paramref name="getter2"/>.<br />
		/// В случае, если TModel1 поменяет своё значение, отслеживание перестанет работать на TModel2. Его необходимо будет перезапустить.
		/// </summary>
		/// <typeparam name="TModel1">Тип прослушиваемой модели.</typeparam>
		/// <typeparam name="TModel2">Тип внутренней модели.</typeparam>
		/// <typeparam name="TValue">Тип возвращаемый <paramref name="getter2"/>.</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="getter1">Получатель свойств, возвращающий внутреннюю модель.</param>
		/// <param name="getter2">Получатель свойств, внутренней модели.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Listen<TModel1, TModel2, TValue>(this TModel1 model
			, Expression<Func<TModel1, TModel2>> getter1
			, Expression<Func<TModel2, TValue>> getter2
			, Action action)
			where TModel1 : class, INotifyPropertyChanged
			where TModel2 : class, INotifyPropertyChanged
		{
			return model.ListenImpl(getter1, action, model2 => model2.Listen(getter2, action));
		}

		/// <summary>
		/// Прослушивает события свойств для модели. Параметр <paramref name="action"/> вызывается на свойство вызванное в выражении <paramref name="getter3"/>.<br />
		/// В случае, если TModel1 поменяет своё значение, отслеживание перестанет работать на TModel2. Его необходимо будет перезапустить.
		/// </summary>
		/// <typeparam name="TModel1">Тип прослушиваемой модели.</typeparam>
		/// <typeparam name="TModel2">Тип внутренней модели.</typeparam>
		/// <typeparam name="TModel3">Тип внутренней модели.</typeparam>
		/// <typeparam name="TValue">Тип возвращаемый <paramref name="getter3"/>.</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="getter1">Получатель свойств, возвращающий внутреннюю модель.</param>
		/// <param name="getter2">Получатель свойств, возвращающий внутреннюю модель.</param>
		/// <param name="getter3">Получатель свойств, внутренней модели.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Listen<TModel1, TModel2, TModel3, TValue>(this TModel1 model
			, Expression<Func<TModel1, TModel2>> getter1, Expression<Func<TModel2, TModel3>> getter2
			, Expression<Func<TModel3, TValue>> getter3, Action action)
			where TModel1 : class, INotifyPropertyChanged
			where TModel2 : class, INotifyPropertyChanged
			where TModel3 : class, INotifyPropertyChanged
		{
			return model.ListenImpl(getter1, action, model2 => model2.Listen(getter2, getter3, action));
		}

		private static IDisposable ListenImpl<TModel1, TModel2>(this TModel1 model
			, Expression<Func<TModel1, TModel2>> getter1
			, Action action
			, Func<TModel2, IDisposable> innerModelAction)
			where TModel1 : class, INotifyPropertyChanged
			where TModel2 : class, INotifyPropertyChanged
		{
			// The null check comes first because the outer Listen and the getter both dereference
			// the model.
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			IDisposable innerDisposable = null;
			Action subscribe = () =>
			{
				// The previous inner subscription is ended before the new value is read. Otherwise
				// the replaced inner model would keep calling the action.
				innerDisposable?.Dispose();
				innerDisposable = null;
				// The getter is compiled and run again on every change, so the inner subscription
				// always follows the inner model the outer model holds at that moment.
				TModel2 model2 = getter1.Compile()(model);
				// A null inner model leaves nothing subscribed. Listening resumes once the outer
				// property is set to a non-null model.
				if (model2 == null)
				{
					return;
				}
				innerDisposable = innerModelAction(model2);
			};
			// The subscription is rebuilt before the action runs, so the action already sees the
			// new inner model being listened to.
			var modelDisposable = model.Listen(getter1, () =>
			{
				subscribe();
				action();
			});

			// The first subscription is made after the outer handler is attached. The initial call
			// does not invoke the action.
			subscribe();
			return new object().Disposable(b =>
			{
				innerDisposable?.Dispose();
				modelDisposable?.Dispose();
			});
		}

		/// <summary>
		/// Прослушивает события коллекции, полученной в выражении <paramref name="getter1"/>. 
		/// Параметр <paramref name="action"/> вызывается на все события коллекции и при смене коллекции.
		/// </summary>
		/// <typeparam name="TModel">Тип прослушиваемой модели.</typeparam>
		/// <typeparam name="TValue">Тип коллекции</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="getter1">Получатель свойств, возвращающий внутреннюю коллекцию.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ListenCollection<TModel, TValue>(this TModel model
			, Expression<Func<TModel, TValue>> getter1, Action<NotifyCollectionChangedEventArgs> action)
			where TModel : class, INotifyPropertyChanged
			where TValue : class, INotifyCollectionChanged
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			IDisposable innerDisposable = null;
			Func<TValue, IDisposable> collectionAction = collection =>
			{
				var handler = new NotifyCollectionChangedEventHandler((sender, args) => { action(args); });
				collection.CollectionChanged += handler;
				return collection.Disposable(m => { m.CollectionChanged -= handler; });
			};
			Action subscribe = () =>
			{
				innerDisposable?.Dispose();
				innerDisposable = null;
				// The getter is read again so the collection handler moves to whichever collection
				// the property now returns. A null collection leaves no handler attached.
				TValue collection = getter1.Compile()(model);
				if (collection == null)
				{
					return;
				}
				innerDisposable = collectionAction(collection);
			};

			// A change of the collection property is reported as a Reset, since the old and new
			// collections cannot be described as item changes.
			var modelDisposable = model.Listen(getter1, () =>
			{
				subscribe();
				action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			});

			subscribe();
			// Disposing ends the collection handler first and then the property handler.
			return DisposablesCollection.From(
				() => innerDisposable?.Dispose(),
				() => modelDisposable.Dispose());
		}

		/// <summary>
		/// Прослушивает события коллекции, полученной в выражении <paramref name="getter2"/>.<br />
		/// В случае, если TModel1 поменяет своё значение, подпись на событие коллекции TValue перестанет работать и необходимо будет перезапустить метод.
		/// </summary>
		/// <typeparam name="TModel1">Тип прослушиваемой модели.</typeparam>
		/// <typeparam name="TModel2">Тип внутренней модели.</typeparam>
		/// <typeparam name="TValue">Тип коллекции</typeparam>
		/// <param name="model">Прослушиваемая модель.</param>
		/// <param name="getter1">Получатель свойств, возвращающий внутреннюю модель.</param>
		/// <param name="getter2">Получатель свойств, возвращающий коллекцию.</param>
		/// <param name="action">Вызываемый метод.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ListenCollection<TModel1, TModel2, TValue>(this TModel1 model
			, Expression<Func<TModel1, TModel2>> getter1
			, Expression<Func<TModel2, TValue>> getter2
			, Action<NotifyCollectionChangedEventArgs> action)
			where TModel1 : class, INotifyPropertyChanged
			where TModel2 : class, INotifyPropertyChanged
			where TValue : class, INotifyCollectionChanged
		{
			// Replacing the inner model is reported as a Reset, the same way a replaced collection
			// is.
			return model.ListenImpl(getter1
				, () => action(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset))
				, model2 => model2.ListenCollection(getter2, action));
		}
		#endregion

		#region Методы для работы с коллекциями. Методы Observe

		/// <summary>
		/// Для модели <paramref name="obj"/> прослушивает события на свойства, полученные в выражении <paramref name="getterExpr"/>,
		/// после любого изменения значения вызывает метод <paramref name="leave"/> с предыдущим значением и метод <paramref name="enter"/> с новым значением.
		/// </summary>
		/// <typeparam name="TI">Тип получаемого внутреннего значения.</typeparam>
		/// <typeparam name="T">Тип модели.</typeparam>
		/// <param name="obj">Прослушиваемая модель.</param>
		/// <param name="getterExpr">Получатель свойств, возвращающий внутреннее свойство.</param>
		/// <param name="leave">Вызываемый метод, получает предыдущее значение.</param>
		/// <param name="enter">Вызываемый метод, получает новое значение.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Observe<T, TI>(this T obj,
			Expression<Func<T, TI>> getterExpr, Action<TI> leave, Action<TI> enter) where T : INotifyPropertyChanged
		{
			var getter = getterExpr.Compile();
			leave = leave ?? NoAction;
			enter = enter ?? NoAction;

			// The enter step runs at once with the current value, which may be null, so the
			// caller's state matches the model before any change.
			TI lastValue = getter(obj);
			enter(lastValue);

			return DisposablesCollection.From(
				obj.Listen(getterExpr, () =>
				{
					// The leave step receives the old value before the getter is read again, so
					// cleanup always pairs with the value that was previously entered.
					leave(lastValue);
					lastValue = getter(obj);
					enter(lastValue);
				}),
				new object().Disposable(o => leave(lastValue)));
		}

		/// <summary>
		/// Для модели <paramref name="obj"/> прослушивает события на свойства, полученные в выражении <paramref name="getterExpr"/>,
		/// после любого изменения значения подписывается методом <paramref name="subscribe"/> с новым значением,
		/// что возвращает Disposable-объект, при Dispose которого, перестаёт прослушивать события внутренней модели.
		/// При изменении значения свойства, Dispose-метод возвращённого объекта подписки
		/// предыдущей модели вызывается автоматически, если таковой был.
		/// </summary>
		/// <typeparam name="TI">Тип получаемого внутреннего значения.</typeparam>
		/// <typeparam name="T">Тип модели.</typeparam>
		/// <param name="obj">Прослушиваемая модель.</param>
		/// <param name="getterExpr">Получатель свойств, возвращающий внутреннее свойство.</param>
		/// <param name="subscribe">Получатель внутренней модели, возвращающий Disposable-объект с подпиской.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable Observe<T, TI>(this T obj, Expression<Func<T, TI>> getterExpr, Func<TI, IDisposable> subscribe)
			where T : INotifyPropertyChanged
		{
			IDisposable last = null;
			return obj.Observe(getterExpr,
				oldObj =>
				{
					// The leave step disposes the subscription made by the previous enter. It also
					// runs on dispose, so the last subscription is ended then as well.
					if (last != null)
					{
						last.Dispose();
					}
				},
				newObj => { last = subscribe(newObj); });
		}

		private static void NoAction<TI>(TI arg)
		{ }

		/// <summary>
		/// Для списка <paramref name="list"/> коллекции подписывает метод <paramref name="subscribeItem"/> на 
		/// указанный в <paramref name="observedRange"/> индекс. При изменении <paramref name="observedRange"/>
		/// подписывает на добаленный индекс или отписывает на удалённый индекс.
		/// <br/>
		/// Если подписка была вручную удалена с помощью Dispose, то при изменении <paramref name="observedRange"/>,
		/// новая подписка не создается.
		/// </summary>
		/// <typeparam name="T">Тип элементов коллекции.</typeparam>
		/// <param name="list">Прослушиваемая коллекция.</param>
		/// <param name="observedRange">Наблюдаемый диапазон индексов.</param>
		/// <param name="subscribeItem">Метод подписки, возвращающий Disposable-элемент отписки.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ObserveRangeOnStaticCollection<T>(this IItemCollection<T> list, Observable<Range> observedRange, Func<T, int, IDisposable> subscribeItem)
		{
			var subscribed = new Dictionary<int, IDisposable>();
			// End is inclusive and is limited by the list size. For example, with range 2..5 and
			// Count 4, indexes 2 and 3 are subscribed.
			for (int i = observedRange.Value.Start; i < list.Count && i <= observedRange.Value.End; ++i)
			{
				subscribed.Add(i, subscribeItem(list[i], i));
			}
			PropertyChangedEventHandler rangeChanged = (sender, args) =>
			{
				// With an empty list nothing is changed, and existing subscriptions stay as they
				// are.
				if (list.Count == 0)
				{
					return;
				}
				// The window is clipped to the list bounds before the subscribed keys are compared
				// with it.
				Range intersection = observedRange.Value.Intersect(new Range(0, list.Count));
				// The entries to drop are copied with ToArray, because removing from the
				// dictionary while enumerating it would throw.
				foreach (var kvp in subscribed.Where(p => !intersection.Contains(p.Key)).ToArray())
				{
					kvp.Value.Dispose();
					subscribed.Remove(kvp.Key);
				}
				foreach (var point in intersection.Points().Where(p => !subscribed.ContainsKey(p)))
				{
					subscribed.Add(point, subscribeItem(list[point], point));
				}
			};
			// Only range changes are handled here. Changes in the list itself are not observed by
			// this method.
			observedRange.PropertyChanged += rangeChanged;
			return DisposablesCollection.From(
				() => observedRange.PropertyChanged -= rangeChanged,
				() =>
				{
					subscribed.Values.ForEach(d => d.Dispose());
					subscribed.Clear();
				});
		}

		/// <summary>
		/// Для списка <paramref name="list"/> коллекции подписывает метод <paramref name="subscribeItem"/> на 
		/// элементы в диапазоне <paramref name="range"/>. При вставке или удалении элемента в диапазоне
		/// или перед его началом сдвигает сохранённые подписки. При замене элемента в диапазоне
		/// отключает старую подписку и подписывает на элемент новую. При сбросе коллекции отписывается от всех элементов.
		/// <br/>
		/// При изменении <paramref name="range"/> отписывается от индексов вне диапазона и подписывается на новые индексы.
		/// </summary>
		/// <typeparam name="T">Тип элементов коллекции.</typeparam>
		/// <param name="list">Прослушиваемая коллекция.</param>
		/// <param name="range">Наблюдаемый диапазон индексов.</param>
		/// <param name="subscribeItem">Метод подписки, возвращающий Disposable-элемент отписки.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ObserveRange<T>(this INotificationCollection<T> list
			, Func<T, int, IDisposable> subscribeItem, Observable<Range> range)
		{
			var subscribed = new Dictionary<int, IDisposable>();
			Action unsubscribeAll = () =>
			{
				subscribed.Values.ForEach(d => d.Dispose());
				subscribed.Clear();
			};
			Action<int> unsubscribe = index =>
			{
				IDisposable d;
				if (subscribed.TryGetValue(index, out d))
				{
					d.Dispose();
					subscribed.Remove(index);
				}
			};
			// As above, End is inclusive and is bounded by Count.
			for (int i = range.Value.Start; i < list.Count && i <= range.Value.End; i++)
			{
				subscribed.Add(i, subscribeItem(list[i], i));
			}
			PropertyChangedEventHandler rangeChanged = (sender, args) =>
			{
				// The entries to drop are snapshotted before removal, for the same reason as with
				// any dictionary enumeration.
				foreach (var kvp in subscribed.Where(p => p.Key < range.Value.Start || p.Key > range.Value.End).ToArray())
				{
					kvp.Value.Dispose();
					subscribed.Remove(kvp.Key);
				}
				// Only indexes that are missing are subscribed, so subscriptions that stay inside
				// the new window are not recreated.
				for (int i = range.Value.Start; ; i++)
				{
					if (i >= list.Count)
					{
						break;
					}
					if (i > range.Value.End)
					{
						break;
					}
					if (subscribed.ContainsKey(i))
					{
						continue;
					}
					subscribed.Add(i, subscribeItem(list[i], i));
				}
			};
			Action<int> shiftOnAdd = null;
			Action<int> shiftOnRemove = null;
			NotifyCollectionChangedEventHandler collectionChanged = (sender, args) =>
			{
				// NewStartingIndex is used as the position for every action, including Remove and
				// Replace.
				int newIndex = args.NewStartingIndex;
				switch (args.Action)
				{
					// After a Reset nothing is resubscribed here. Subscriptions come back only
					// when the range changes.
					case NotifyCollectionChangedAction.Reset:
						unsubscribeAll();
						return;
					case NotifyCollectionChangedAction.Add:
						{
							// The shift delegate is built on first use and then reused.
							Action<int> withShiftExecutor = shiftOnAdd ?? (shiftOnAdd = startIndex =>
							{
								// The subscription at End is ended because that item moves past
								// the window. Entries are then moved up by one. For example, with
								// range 2..5 and an insert at 3, slot 5 is disposed, 5 takes 4, 4
								// takes 3, and a new subscription is made at 3.
								unsubscribe(range.Value.End);
								Range r = range.Value;
								for (int i = Math.Min(list.Count - 1, r.End); i > startIndex; i--)
								{
									// Moved subscriptions are not recreated, so each keeps the
									// index it was given when it was created.
									subscribed[i] = subscribed[i - 1];
								}
								if (startIndex < list.Count)
								{
									subscribed[startIndex] = subscribeItem(list[startIndex], startIndex);
								}
							});
							// An insert before Start pushes the item at Start out of the window.
							// The window is shifted from Start and the item now at Start is
							// subscribed.
							if (newIndex < range.Value.Start)
							{
								withShiftExecutor(range.Value.Start);
							}
							if (newIndex < range.Value.Start || newIndex > range.Value.End)
							{
								return;
							}
							withShiftExecutor(newIndex);
							break;
						}
					case NotifyCollectionChangedAction.Remove:
						{
							Action<int> withShiftExecutor = shiftOnRemove ?? (shiftOnRemove = startIndex =>
							{
								// The removed slot is disposed and the following entries move down
								// by one. For example, with range 2..5 and a removal at 3, slot 3
								// is disposed, 3 takes 4, 4 takes 5, and the item that has moved
								// into slot 5 is subscribed if it exists.
								unsubscribe(startIndex);
								int i = startIndex;
								for (; i < list.Count && i < range.Value.End; i++)
								{
									subscribed[i] = subscribed[i + 1];
								}
								if (i < list.Count)
								{
									subscribed[i] = subscribeItem(list[i], i);
								}
								else
								{
									// When the list is shorter than the window, the last slot is
									// dropped instead of being resubscribed.
									subscribed.Remove(i);
								}
							});
							// A removal before Start shifts the whole window, so the item now at
							// Start gets handled from Start onward.
							if (newIndex < range.Value.Start)
							{
								withShiftExecutor(range.Value.Start);
							}
							if (newIndex < range.Value.Start || newIndex > range.Value.End)
							{
								return;
							}
							withShiftExecutor(newIndex);
							break;
						}
					case NotifyCollectionChangedAction.Replace:
						IDisposable d;
						// Only a slot that is already subscribed is replaced. Items outside the
						// window stay unsubscribed.
						if (subscribed.TryGetValue(newIndex, out d))
						{
							d.Dispose();
							subscribed[newIndex] = subscribeItem(list[newIndex], newIndex);
						}
						break;
				}
			};
			range.PropertyChanged += rangeChanged;
			list.CollectionChanged += collectionChanged;
			// Both handlers are detached before the item subscriptions are disposed.
			return DisposablesCollection.From(
				() => list.CollectionChanged -= collectionChanged,
				() => range.PropertyChanged -= rangeChanged, unsubscribeAll);
		}

		/// <summary>
		/// Прослушивает списочную коллекцию <paramref name="list"/> Для всех новых, добавившихся объектов вызывает метод <paramref name="subscribeItem"/> 
		/// и сохраняет их элементы подписки. При удалении - вызывает для них .Dispose() и убирает из сохранённых подписок.
		/// </summary>
		/// <typeparam name="TI">Тип элементов коллекции.</typeparam>
		/// <param name="list">Прослушиваемая коллекция.</param>
		/// <param name="subscribeItem">Метод подписки элемента. Возвращает Disposable-объект, при Dispose перестаёт прослушивать 
		/// события добавленного объекта.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list, Func<TI, int, IDisposable> subscribeItem)
		{
			return list.ObserveList(subscribeItem, null);
		}

		/// <summary>
		/// Прослушивает списочную коллекцию <paramref name="list"/> Для всех новых, добавившихся объектов вызывает метод <paramref name="subscribeItem"/> 
		/// и сохраняет их элементы подписки. При удалении - вызывает для них .Dispose(), вызывает метод <paramref name="removedAction"/>
		/// с удалёным элементом и убирает из сохранённых подписок.
		/// </summary>
		/// <typeparam name="TI">Тип элементов коллекции.</typeparam>
		/// <param name="list">Прослушиваемая коллекция.</param>
		/// <param name="subscribeItem">Метод подписки элемента. Возвращает Disposable-объект, при Dispose перестаёт прослушивать
		/// события добавленного объекта.</param>
		/// <param name="removedAction">Метод, вызываемый при удалении или сбросе коллекции.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ObserveList<TI>(this INotificationCollection<TI> list
			, Func<TI, int, IDisposable> subscribeItem, Action<TI> removedAction)
		{
			// One subscription is kept per item, and list positions line up with list indexes.
			// Each handler below keeps that alignment.
			var subscribed = list.Select(subscribeItem).ToList();
			var handler = new NotifyCollectionChangedEventHandler((sender, args) =>
			{
				int index = args.NewStartingIndex;
				switch (args.Action)
				{
					case NotifyCollectionChangedAction.Reset:
						subscribed.ForEach(d => d.Dispose());
						subscribed.Clear();
						// removedAction runs only when the Reset event carries OldItems.
						if (removedAction != null && args.OldItems != null)
						{
							foreach (TI removedItem in args.OldItems)
							{
								removedAction(removedItem);
							}
						}
						return;
					case NotifyCollectionChangedAction.Add:
						// Only one item is handled per Add, taken at NewStartingIndex.
						subscribed.Insert(index, subscribeItem(list[index], index));
						return;
					case NotifyCollectionChangedAction.Remove:
						subscribed[index].Dispose();
						subscribed.RemoveAt(index);
						if (removedAction != null && args.OldItems != null && args.OldItems.Count > 0)
						{
							// Only the first removed item is passed to removedAction.
							var oldItem = (TI)args.OldItems[0];
							removedAction(oldItem);
						}
						return;
					case NotifyCollectionChangedAction.Replace:
						// The old subscription is ended before the new item at the same index is
						// subscribed.
						subscribed[index].Dispose();
						subscribed[index] = subscribeItem(list[index], index);
						return;
				}
			});
			list.CollectionChanged += handler;
			// Disposing detaches the handler first, so no event can change the list of
			// subscriptions while they are being disposed.
			return DisposablesCollection.From(
								() => list.CollectionChanged -= handler,
								() => subscribed.ForEach(d => d.Dispose()));
		}

		/// <summary>
		/// Прослушивает не изменяемый объект <paramref name="list"/>. Для всех добавившихся объектов вызывает метод <paramref name="subscribeItem"/> 
		/// и сохраняет их элементы подписки. При удалении - вызывает для них .Dispose().
		/// </summary>
		/// <typeparam name="TI">Тип элементов коллекции.</typeparam>
		/// <param name="list">Прослушиваемая коллекция.</param>
		/// <param name="subscribeItem">Метод подписки элемента. Возвращает Disposable-объект, при Dispose перестаёт прослушивать
		/// события добавленного объекта.</param>
		/// <returns>Disposable-объект, при Dispose перестаёт прослушивать события.</returns>
		public static IDisposable ObserveList<TI>(this IEnumerable<TI> list, Func<TI, IDisposable> subscribeItem)
		{
			// The items are enumerated once here. Later changes to the sequence are not observed.
			var subscribed = list.Select(subscribeItem).ToList();
			return DisposablesCollection.From(() =>
			{
				subscribed.ForEach(d => d.Dispose());
			});
		}
		#endregion

		#region Extension-методы

		/// <summary>
		/// Определяет имя свойства компонента. Использовать через рефлексию нельзя из-за возможности обфускации.
		/// <para />
		/// Использованное выражение: var localBinding = this.GetPropertyName(g =&gt; g.All)
		/// <para />
		/// Плохо: var localBinding = nameof(ViewerBase.All);
		/// <para />
		/// Правильно: var localBinding = viewer.GetPropertyName(g => g.All);
		/// </summary>
		/// <typeparam name="TI">Тип, для которого выполняется действие.</typeparam>
		/// <typeparam name="TR">Тип возвращаемого значения.</typeparam>
		/// <param name="instance">Компонент для расширения.</param>
		/// <param name="propertyGetter">Выражение лямбды, возвращающее необходимое свойство.</param>
		/// <returns>Возвращает имя динамического свойства.</returns>
		public static string GetPropertyName<TI, TR>(this TI instance, Expression<Func<TI, TR>> propertyGetter)
		{
			// The body must be a member access, otherwise the cast throws InvalidCastException. A
			// method call or boxing conversion in the body fails this way. For a chain such as g
			// => g.A.B, only the last name, B, is returned.
			return ((MemberExpression)propertyGetter.Body).Member.Name;
		}
		#endregion
	}
}
