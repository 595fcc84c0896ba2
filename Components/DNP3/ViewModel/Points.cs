/*
 * Keeps one entry per point row with its selected flag and whether it matches the current filter,
 * plus separate filter texts for the selected and the not-selected side. Lists are built on demand
 * by walking the dictionary, so each call returns a new list in dictionary order. Changing a
 * filter or a row's state recomputes the match flag against the filter of the side the row now
 * belongs to.
 */
using System.Collections.Generic;
using System.Linq;
using Components.DNP3.Model;

namespace Components.DNP3.ViewModel
{
	public class Points
	{
		public List<PointViewModel> All
		{
			get
			{
				List<PointViewModel> list = new List<PointViewModel>();
				ForEach(pair => {
					list.Add(pair.Key);
				});
				return list;
			}
			set
			{
				Clear();
				// Setting All clears the rows and both filters, and each new row starts not
				// selected and matching; a second row with equal Text only replaces the value,
				// leaving one entry.
				value.ForEach(model => { map[model] = new Info(); });
			}
		}
		public List<DNP3Configuration.Point> SelectedPoints
		{
			get
			{
				List<DNP3Configuration.Point> list = new List<DNP3Configuration.Point>();
				Values(true).ForEach(model => {
					list.Add(model.Point);
				});
				return list;
			}
		}

		private Dictionary<PointViewModel, Info> map = new Dictionary<PointViewModel, Info>();

		public void Clear()
		{
			map.Clear();
			filters[false] = "";
			filters[true] = "";
		}

		private class Info
		{
			public bool IsSelected { get; set; }
			public bool IsFilterMatch { get; set; }

			public Info()
			{
				IsSelected = false;
				IsFilterMatch = true;
			}
		}
		private delegate void Functor(KeyValuePair<PointViewModel, Info> pair);
		private void ForEach(Functor functor)
		{
			foreach (var pair in map) {
				functor(pair);
			}
		}

		private Dictionary<bool, string> filters = new Dictionary<bool, string> {{ false, "" }, {true, "" }};

		public void SetFilter(bool selected, string text)
		{
			filters[selected] = text;
			ForEach(pair => {
				if(pair.Value.IsSelected == selected)
				{
					// Only rows already on the filtered side are recomputed; the other side keeps
					// its flags.
					SetState(selected, pair.Key);
				}
			});
		}

		public void SetState(bool selected, PointViewModel model)
		{
			map[model].IsSelected = selected;
			map[model].IsFilterMatch = IsFilterMatch(selected, model);
		}
		public void SetState(bool selected, List<PointViewModel> models)
		{
			models.ForEach(point => SetState(selected, point));
		}

		public void UnselectAll()
		{
			ForEach(pair => { SetState(false, pair.Key); });
		}

		private bool IsFilterMatch(bool selected, PointViewModel model)
		{
			string filter = filters[selected];
			// An empty filter matches every row; otherwise the test is a case-insensitive
			// substring check, so filter "ai" matches "AI_1" because both sides are upper-cased.
			return filter.Length == 0 || model.Text.ToUpper().Contains(filter.ToUpper());
		}

		public string Filter(bool selected)
		{
			return filters[selected];
		}

		public List<PointViewModel> Values(bool selected)
		{
			List<PointViewModel> collection = new List<PointViewModel>();
			ForEach(pair => {
				if(pair.Value.IsFilterMatch && pair.Value.IsSelected == selected)
				{
					collection.Add(pair.Key);
				}
			});
			return collection;
		}
	}
}
